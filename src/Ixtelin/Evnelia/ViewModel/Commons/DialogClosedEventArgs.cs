using System;
using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.ViewModel.Commons
{
    public class DialogClosedEventArgs : EventArgs
    {
        public DialogClosedEventArgs(DialogResult result)
        {
            Result = result;
        }

        public DialogResult Result { get; private set; }
    }
}
