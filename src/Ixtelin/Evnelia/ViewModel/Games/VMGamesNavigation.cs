using Ixtelin.Evnelia.Model.System;

namespace Ixtelin.Evnelia.ViewModel.Games
{
    public class VMGamesNavigation : VMNavigation<GamesNavigationType>
    {
    }
}
