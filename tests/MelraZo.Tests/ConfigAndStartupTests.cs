/*
 * Checks two startup settings: AppConfig saved to its file and read back by ConfigService, and the
 * per-user Run registry entry that UtilityHelper sets and clears.
 */
using System.IO;
using System.Threading.Tasks;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.Services;
using Xunit;

namespace MelraZo.Tests
{
    public class ConfigAndStartupTests
    {
        [Fact]
        public async Task AppConfigIsSavedAndReadBack()
        {
            // With the file gone, reading is expected to give defaults, in which
            // MinimizeToSystemTray is true.
            File.Delete(ConstantResource.AppConfigFilePath);
            Assert.True((await ConfigService.ReadAppConfigAsync()).MinimizeToSystemTray);

            var config = new AppConfig { UserAccount = "player@example.com", AutoSignIn = true, StartWithWindows = true, MinimizeToSystemTray = false };
            await ConfigService.SaveAppConfigAsync(config);
            AppConfig read = await ConfigService.ReadAppConfigAsync();
            // Deleted before asserting, so a failed assertion still leaves no file for other
            // tests.
            File.Delete(ConstantResource.AppConfigFilePath);

            Assert.Equal("player@example.com", read.UserAccount);
            Assert.True(read.AutoSignIn);
            Assert.True(read.StartWithWindows);
            Assert.False(read.MinimizeToSystemTray);
        }

        [Fact]
        public void StartWithWindowsSetsAndClearsTheRunEntry()
        {
            UtilityHelper.StartWithWindows(true);
            Assert.True(UtilityHelper.IsStartWithWindow());
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                // The entry named MelraZo should end with a closing quote and then the
                // StartWithWindows argument, that is, a quoted path followed by the argument.
                Assert.EndsWith("\" StartWithWindows", (string)key.GetValue("MelraZo"));
            }

            UtilityHelper.StartWithWindows(false);
            Assert.False(UtilityHelper.IsStartWithWindow());
        }
    }
}
