using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.ViewModel.Utilities
{
    public class VMUtilitiesNavigation : VMNavigation<UtilitiesNavigationType>
    {
    }
}
