using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.Evnelia.ViewModel.Utilities;

namespace Ixtelin.Evnelia.ViewModel
{
    /// <summary>
    /// The main pages; Games and Utilities have pages of their own.
    /// </summary>
    public class VMMainNavigation : VMNavigation<MainNavigationType>
    {
        public VMGamesNavigation GamesNavigationVM { get; } = new VMGamesNavigation();

        public VMUtilitiesNavigation UtilitiesNavigationVM { get; } = new VMUtilitiesNavigation();
    }
}
