/*
 * Tests how AppController handles requests waiting in the registry as AppCoreService's status
 * changes. Before the app is initialized, a run request and a navigation request are both taken
 * off the registry. Once the status turns AppInitialized, the waiting navigation request is
 * consumed. A run-game request then launches the matching game from a Games.xml written to the
 * user data folder. The game is a shell script, so the launch test needs sh and chmod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Ixtelin.Evnelia.GUI.AppControllers;
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.Commons;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.WPF.Library.MVVM.Threading;
using Xunit;

namespace MelraZo.Tests
{
    public class RunGameJobTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID per test instance keeps each game folder apart from those of other runs.
        /// </summary>
        private readonly string _gameDirectory = Path.Combine(Path.GetTempPath(), "MelraZoTestGame" + Guid.NewGuid().ToString("N"));
        private readonly string _gamesFile = Path.Combine(ConstantResource.UserDataDirectory, "Games.xml");

        public RunGameJobTests()
        {
            AppParametersTests.ClearRequests();
        }

        public void Dispose()
        {
            File.Delete(_gamesFile);
            if (Directory.Exists(_gameDirectory))
            {
                Directory.Delete(_gameDirectory, true);
            }
            AppParametersTests.ClearRequests();
        }

        [Fact]
        public void RequestsBeforeInitializationLeaveTheRegistryAndWait()
        {
            AppCoreService.Default.Status = AppCoreStatuses.AppStarting;
            AppParametersTests.RequestNavigation("Boost");
            RunGameParameter.Save(new RunGameParameter { Game = new GameParameter { ID = Guid.NewGuid(), Name = "Waiting Game" } });

            AppController.Default.ExecuteCommandFromRegistry();

            Assert.Null(AppParametersCommons.Load());
            Assert.Null(RunGameParameter.Load());
        }

        /// <summary>
        /// AppCoreService's status message reaches AppController, which takes the waiting request
        /// off the registry; then a run_game link to the running app launches the game found by
        /// name, the id matching none, as the UI thread runs it.
        /// </summary>
        [Fact]
        public void RunGameLinkLaunchesTheGameOnceTheAppIsInitialized()
        {
            string launched = Path.Combine(_gameDirectory, "launched");
            string executable = Path.Combine(_gameDirectory, "game.sh");
            Directory.CreateDirectory(_gameDirectory);
            // The script touches a relative path, so the marker lands in the game folder only if
            // the game starts with that folder as its working directory.
            File.WriteAllText(executable, "#!/bin/sh\ntouch launched\n");
            Process.Start("chmod", "+x \"" + executable + "\"").WaitForExit();
            Directory.CreateDirectory(ConstantResource.UserDataDirectory);
            using (FileStream stream = File.Create(_gamesFile))
            {
                // Both entries share the name, but the DLC one points at a file that does not
                // exist, so the marker appears only if the non-DLC game is chosen.
                new XmlSerializer(typeof(List<Game>)).Serialize(stream, new List<Game>
                {
                    new Game { GUID = Guid.NewGuid(), OriginName = "Star Game", Group = GameGroupType.DLC, ExecutablePath = executable + ".dlc" },
                    new Game { GUID = Guid.NewGuid(), OriginName = "Star Game", ExecutablePath = executable },
                });
            }
            // Read before the status changes, so the controller already exists when the status
            // message is sent.
            AppController controller = AppController.Default;
            DispatcherHelper.Initialize();
            DataRepository.Default["GameBoxVM"] = new VMGameBox();
            AppCoreService.Default.Status = AppCoreStatuses.AppStarting;
            AppParametersTests.RequestNavigation("Boost");

            AppCoreService.Default.Status = AppCoreStatuses.AppInitialized;
            var watch = Stopwatch.StartNew();
            // Polls for up to 10 seconds for the controller to consume the request. The stopwatch
            // keeps running, so the 20-second limit below also counts from here.
            while (AppParametersCommons.Load() != null && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Thread.Sleep(20);
            }
            Assert.Null(AppParametersCommons.Load());
            Thread.Sleep(300);

            // The random ID matches no game, so the launch must go by name.
            RunGameParameter.Save(new RunGameParameter { Game = new GameParameter { ID = Guid.NewGuid(), Name = "Star Game" } });
            controller.ExecuteCommandFromRegistry();
            while (!File.Exists(launched) && watch.Elapsed < TimeSpan.FromSeconds(20))
            {
                Thread.Sleep(20);
            }
            Assert.True(File.Exists(launched));
            Assert.Null(RunGameParameter.Load());
        }
    }
}
