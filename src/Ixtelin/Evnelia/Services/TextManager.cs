using System;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// Texts built in code listen to Refresh to rebuild themselves in the new language.
    /// </summary>
    public class TextManager
    {
        private static readonly TextManager _default = new TextManager();

        public static TextManager Default
        {
            get { return _default; }
        }

        public event EventHandler Refresh;

        public void RaiseRefresh()
        {
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
