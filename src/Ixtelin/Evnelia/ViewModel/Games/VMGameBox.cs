using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.Evnelia.Model.Games;
using Ixtelin.Evnelia.Services;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel.Games
{
    /// <summary>
    /// The user's games: the list in Games.xml (an ArrayOfGame) in the user's data folder.
    /// </summary>
    public class VMGameBox : ViewModelBase
    {
        private static readonly string GamesFilePath = Path.Combine(ConstantResource.UserDataDirectory, "Games.xml");

        private Game _currentSelectedGame;
        private BoostOrRestoreState _boostOrRestoreState;

        public VMGameBox()
        {
            LaunchGameCommand = new RelayCommand(
                game => Process.Start(new ProcessStartInfo(((Game)game).ExecutablePath)
                {
                    WorkingDirectory = Path.GetDirectoryName(((Game)game).ExecutablePath)
                }),
                game => game is Game && File.Exists(((Game)game).ExecutablePath));
        }

        /// <summary>
        /// Starts the executable of the Game it is given; it can run when that file exists.
        /// </summary>
        public ICommand LaunchGameCommand { get; }

        public Game CurrentSelectedGame
        {
            get { return _currentSelectedGame; }
            set { Set(ref _currentSelectedGame, value); }
        }

        public BoostOrRestoreState BoostOrRestoreState
        {
            get { return _boostOrRestoreState; }
            set { Set(ref _boostOrRestoreState, value); }
        }

        /// <summary>
        /// The games in the file; none when it is missing.
        /// </summary>
        public List<Game> GetGames()
        {
            return ConfigService.Read<List<Game>>(GamesFilePath);
        }
    }
}
