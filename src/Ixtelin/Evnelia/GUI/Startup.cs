/*
 * Runs the WPF App inside a Visual Basic single-instance wrapper, so that a second launch hands
 * its command line to the running process instead of starting another copy. On the first start and
 * on each later launch, the arguments are checked for a run-game link, and a match is saved
 * through RunGameParameter.Save. On a later launch, the main window and tray icon are also
 * restored and AppController.Default runs a command from the registry. _app is shared by both
 * entry points and is assigned only after the first argument check.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.VisualBasic.ApplicationServices;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.GUI.AppControllers;

namespace Ixtelin.Evnelia.GUI
{
    public class Startup
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var wrapper = new SingleInstanceApplicationWrapper();
            wrapper.Run(args);
        }
    }

    public class SingleInstanceApplicationWrapper : WindowsFormsApplicationBase
    {
        private App _app;
        /// <summary>
        /// The commas inside the character class are literal, so the id may hold digits, letters,
        /// hyphens and commas. The name must follow "&amp;" inside double quotes that end the
        /// string.
        /// </summary>
        private static Regex runRegex = new Regex("^melrazo://run_game/(?<id>[0-9,A-Z,a-z,\\-]*)&\\\"(?<name>.*)\\\"$");

        public SingleInstanceApplicationWrapper()
        {
            // With this set, a later launch raises OnStartupNextInstance in the first process and
            // then exits.
            this.IsSingleInstance = true;
        }

        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                AnalyzeRunGameParameter(e.CommandLine);
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(string.Format("[AnalyzeRunGameParameter] failed.\r\n{0}", ex));
            }

            _app = new App();
            // Run blocks until the WPF app shuts down. Returning false afterwards keeps the base
            // class from starting its own form.
            _app.Run();

            return false;
        }
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            try
            {
                // Once the user has exited, forwarded launches are ignored and the window is not
                // reopened.
                if (_app != null && _app.UserExit)
                {
                    return;
                }

                base.OnStartupNextInstance(e);
                if (_app != null && _app.MainWindow != null)
                {
                    try
                    {
                        AnalyzeRunGameParameter(e.CommandLine);
                    }
                    catch (Exception ex)
                    {
                        UtilityHelper.PrintLog(string.Format("[AnalyzeRunGameParameter] failed.\r\n{0}", ex));
                    }
                    _app.MainWindow.Show();
                    _app.MainWindow.WindowState = WindowState.Normal;
                    (_app.MainWindow as MainWindow).appNotifyIcon.Visible = true;
                    _app.MainWindow.ShowInTaskbar = true;
                    _app.MainWindow.Activate();
                  
                    AppController.Default.ExecuteCommandFromRegistry();

                }
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(string.Format("[SingleInstanceApplicationWrapper] [OnStartupNextInstance] error: {0}", ex));
            }
        }

        private void AnalyzeRunGameParameter(IEnumerable<string> cmds)
        {
            Match match = null;
            if (cmds != null)
            {
                foreach (var cmd in cmds)
                {
                    Match temp = runRegex.Match(cmd);
                    if (temp.Success)
                    {
                        match = temp;
                        break;
                    }
                }
            }

            if (match == null)
            {
                return;
            }

            string id = match.Groups["id"].Value;
            string name = match.Groups["name"].Value;

            // Guid.Parse throws on an empty or non-GUID id, even when the name is set. The callers
            // catch and log that exception, so nothing is saved.
            if (!string.IsNullOrEmpty(id) || !string.IsNullOrEmpty(name))
            {
                RunGameParameter runGameParameter = new RunGameParameter();
                runGameParameter.Game = new GameParameter()
                {
                    ID = Guid.Parse(id),
                    Name = name
                };
                RunGameParameter.Save(runGameParameter);
            }
        }
    }
}
