/*
 * Tests the app's parameter requests kept under a per-user registry key. The constructor and
 * Dispose both delete the key tree, so each test starts and ends with no request; RunGameJobTests
 * also uses the internal helpers. The cases cover a run-game request that is saved, read back and
 * deleted, a navigation module given by name or by number, and Cover merging a request into a
 * pending one.
 */
using System;
using Ixtelin.Evnelia.GUI.AppControllers;
using Microsoft.Win32;
using Xunit;

namespace MelraZo.Tests
{
    public class AppParametersTests : IDisposable
    {
        internal const string ParametersKey = @"SOFTWARE\Ixtelin\MelraZo\Parameters";

        public AppParametersTests()
        {
            ClearRequests();
        }

        public void Dispose()
        {
            ClearRequests();
        }

        internal static void ClearRequests()
        {
            // Passing false makes the delete a no-op when the key is absent, as on a first run.
            Registry.CurrentUser.DeleteSubKeyTree(ParametersKey, false);
        }

        internal static void RequestNavigation(string module)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ParametersKey + @"\Commons"))
            {
                key.SetValue(AppParametersCommons.NavigationModulePropertyName, module);
            }
        }

        [Fact]
        public void RunGameRequestIsReadBackAndMissingOrMalformedOnesAreNot()
        {
            Assert.Null(RunGameParameter.Load());

            var id = Guid.NewGuid();
            RunGameParameter.Save(new RunGameParameter { Game = new GameParameter { ID = id, Name = "Some Game" } });
            RunGameParameter loaded = RunGameParameter.Load();
            Assert.Equal(id, loaded.Game.ID);
            Assert.Equal("Some Game", loaded.Game.Name);

            RunGameParameter.Delete();
            Assert.Null(RunGameParameter.Load());

            // Writes an ID straight to the subkey Load reads the game from, bypassing Save, to
            // check that a bad GUID surfaces as a FormatException instead of a null result.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ParametersKey + @"\GameService\Run\Game"))
            {
                key.SetValue(GameParameter.IDPropertyName, "not-a-guid");
            }
            Assert.Throws<FormatException>(() => RunGameParameter.Load());
        }

        [Fact]
        public void NavigationRequestIsReadByNameOrNumberAndUnknownNamesFail()
        {
            Assert.Null(AppParametersCommons.Load());

            RequestNavigation("Defrag");
            Assert.Equal(NavigationModules.Defrag, AppParametersCommons.Load().NavigationModule);
            // A numeric string picks the member by its value: 1 is expected to be MyGames.
            RequestNavigation("1");
            Assert.Equal(NavigationModules.MyGames, AppParametersCommons.Load().NavigationModule);
            RequestNavigation("Nowhere");
            Assert.Throws<ArgumentException>(() => AppParametersCommons.Load());

            AppParametersCommons.DeleteAllValue();
            Assert.Null(AppParametersCommons.Load());
        }

        [Fact]
        public void CoverKeepsAPendingValueThatTheNewRequestLeavesEmpty()
        {
            var pending = new AppParametersCommons { NavigationModule = NavigationModules.Boost };
            // An empty request covering the pending one leaves its Boost in place; a set value,
            // such as VR below, replaces it.
            new AppParametersCommons().Cover(pending);
            Assert.Equal(NavigationModules.Boost, pending.NavigationModule);

            new AppParametersCommons { NavigationModule = NavigationModules.VR }.Cover(pending);
            Assert.Equal(NavigationModules.VR, pending.NavigationModule);
        }
    }
}
