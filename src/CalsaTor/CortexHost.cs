/*
 * Hosts the core service and keeps its separate UI process alive. CortexHost builds the core, the
 * IPC server and a hotkey manager. Start opens or launches the UI, registers a console hotkey and
 * wires IPC events to the core, then starts the server and the core. The UI counts as present if
 * an IPC client is connected or if an "rzappengine" process has a window title containing
 * "Cortex". CortexHotkeyManager runs every hotkey call on the main window's dispatcher and blocks
 * the caller until that call finishes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Ixtelin.Hotkey;
using MelraZo;
using MelraZo.Common;
using MelraZo.Common.Abstractions;
using MelraZo.IPC;
using MelraZo.IPC.Abstractions;
using MelraZo.IPC.Abstractions.Events;
using CalsaTor.Common;
using CalsaTor.Native;

namespace CalsaTor
{
    public class CortexHost
    {
        private readonly ICortexLogger _logger;
        private readonly MelraZo.MelraZo _cortex;
        private readonly IIPCServer _ipcServer;
        private readonly CortexHotkeyManager _hotkeyManager;
        private readonly CortexProxySetter _proxySetter;

        /// <summary>
        /// The hotkey manager is built first because the core takes it, and ShowUI is passed in as
        /// the core's callback for showing the UI. The IPC server is built last because it needs
        /// the core's Context.
        /// </summary>
        public CortexHost(string[] args, ICortexLogger logger, string logDir)
        {
            _hotkeyManager = new CortexHotkeyManager(Program.MainWindow);
            _proxySetter = new CortexProxySetter(logger);
            _cortex = new MelraZo.MelraZo(logDir, logger, PathConstants.LanguagesDir, PathConstants.DataDir,
                PathConstants.LauncherPath, args, ShowUI, _hotkeyManager);
            _logger = logger;
            _ipcServer = new IPCServer(_cortex.Context, args);
        }

        /// <summary>
        /// Any exception is logged and rethrown to the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                PrintAppInfo();

                // UI 先开起来，解决启动黑屏的问题
                StartUIWithRetry(1, 10000);

                SetConsoleHotkey();

                // The handlers are attached before the server starts, so events that arrive once
                // it runs reach them. SetReady is called only after the core has started.
                _ipcServer.AppSetUserEvent += IpcServer_AppSetUserEvent;
                _ipcServer.AppSetLanguageEvent += IpcServer_AppSetLanguageEvent;
                _ipcServer.AppShutdownEvent += IpcServer_AppShutdownEvent;
                _ipcServer.AppRestartEvent += IpcServer_AppRestartEvent;
                _ipcServer.Start();

                _cortex.Start();
                _ipcServer.SetReady();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Start failed.");
                throw e;
            }
        }

        /// <summary>
        /// Stops IPC first so that no client request reaches the core while it shuts down. The UI
        /// processes are killed last.
        /// </summary>
        public void Shutdown(ShutdownTypes shutdownType)
        {
            _ipcServer.Stop();
            _cortex.Shutdown(shutdownType);
            CloseUI();
        }

        /// <summary>
        /// If a UI already exists, it is asked over IPC to show itself. Otherwise a new UI process
        /// is launched.
        /// </summary>
        public void ShowUI()
        {
            _logger.Info("Show ui.");
            if (IsUIExist())
            {
                _ipcServer.Show();
            }
            else
            {
                StartUICallRzappengine();
            }
        }

        /// <summary>
        /// Needs both the executable path and the "UI:Args" setting from appsettings.json. The file
        /// is optional (true) and is not watched for changes (false). If either value is missing,
        /// only warnings are logged. Every exception ends here as an error log, so callers never
        /// see a failure.
        /// </summary>
        public void StartUICallRzappengine()
        {
            try
            {
                var rzAppEngine = GetRzAppEngine();
                var appSetting = new ConfigurationBuilder()
                    .AddJsonFile("appsettings.json", true, false)
                    .Build();
                var args = appSetting.GetValue<string>("UI:Args");
                if (!string.IsNullOrEmpty(rzAppEngine) && !string.IsNullOrEmpty(args))
                {
                    var useUnstableLaunchSucceed = false;
                    try
                    {
                        // A pid is recorded only when it is positive. The unstable launch still
                        // counts as a success when it returns no pid without throwing, so the
                        // fallback then does not run.
                        var pid = _cortex.Context.LaunchManager.LaunchAsUserUnstable(rzAppEngine, args);
                        if (pid > 0)
                            _ipcServer.SetUIProcessId(pid);
                        useUnstableLaunchSucceed = true;
                    }
                    catch (Exception ex)
                    {
                        _logger.Warn(ex, "Launch ui by LaunchAsUserUnstable failed.");
                    }
                    // fallback
                    if (!useUnstableLaunchSucceed)
                        _cortex.Context.LaunchManager.LaunchAsUser(rzAppEngine, args);
                    _logger.Info($"Open rzappengine: path={rzAppEngine}, args={args}");
                }
                else
                {
                    if (string.IsNullOrEmpty(rzAppEngine))
                        _logger.Warn("RzAppEngine not found.");
                    if (string.IsNullOrEmpty(args))
                        _logger.Warn("UI args is empty.");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Start UI failed.");
            }
        }

        /// <summary>
        /// The proxy setter runs only while this method waits for a UI, and it is stopped on every
        /// exit path. With retryCount 1, the first attempt waits one interval. If the UI is still
        /// missing, a retry with count 0 is posted to the main window's dispatcher, waits again,
        /// and then gives up. That makes at most two launch attempts.
        /// </summary>
        public async void StartUIWithRetry(int retryCount, int interval)
        {
            if (IsUIExist())
            {
                if (_proxySetter.IsStarted)
                    _proxySetter.Stop();
                _logger.Info("UI exist.");
                return;
            }

            if (!_proxySetter.IsStarted)
                _proxySetter.Start();
            StartUICallRzappengine();
            await Task.Delay(interval);
            if (!IsUIExist())
            {
                if (retryCount > 0)
                {
                    _logger.Warn($"UI open failed, remain retry count: {retryCount}, start retry.");
                    Program.MainWindow.DispatchPost(() => StartUIWithRetry(retryCount - 1, interval));
                }
                else
                {
                    _proxySetter.Stop();
                    _logger.Warn("UI open failed.");
                }
            }
            else
            {
                _proxySetter.Stop();
                _logger.Info("UI open success.");
            }
        }

        /// <summary>
        /// Uses the same process name and title match as IsUIExist. Kill(true) also ends child
        /// processes. Any failure, for example a process that already exited, is ignored.
        /// </summary>
        public void CloseUI()
        {
            try
            {
                var uiProcesses = Process.GetProcessesByName("rzappengine");
                foreach (var proc in uiProcesses)
                {
                    if (proc.MainWindowTitle?.Contains("Cortex", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        proc.Kill(true);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lets the window procedure hand hotkey messages to the manager. The result tells whether
        /// the message was handled.
        /// </summary>
        public bool ProcessHotkeyMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            return _hotkeyManager.ProcessHotkeyMessage(msg, wParam, lParam);
        }

        public void RaiseScheduleTask(int id)
        {
            _cortex.RaiseScheduleTask(id);
        }

        private void PrintAppInfo()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"App version: {System.Reflection.Assembly.GetEntryAssembly().GetName().Version}");
            sb.Append($"Launcher: {PathConstants.LauncherPath}");
            _logger.Info(sb.ToString());
        }

        /// <summary>
        /// A connected IPC client is checked first. The process scan is needed for a UI that is
        /// running but not yet connected.
        /// </summary>
        private bool IsUIExist()
        {
            if (_ipcServer.UIClientCount > 0)
            {
                return true;
            }
            else
            {
                var uiProcesses = Process.GetProcessesByName("rzappengine");
                foreach (var proc in uiProcesses)
                {
                    if (proc.MainWindowTitle?.Contains("Cortex", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Looks in three places in order: the x86 Program Files folder, the same path with "
        /// (x86)" removed, and local application data. Returns null if none of them contains the
        /// executable.
        /// </summary>
        private static string GetRzAppEngine()
        {
            var appPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                @"Ixtelin\RzAppEngine\rzappengine.exe");
            if (!File.Exists(appPath))
            {
                appPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).Replace(" (x86)",
                        string.Empty),
                    @"Ixtelin\RzAppEngine\rzappengine.exe");
                if (!File.Exists(appPath))
                {
                    appPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        @"Ixtelin\RzAppEngine\rzappengine.exe");
                    if (!File.Exists(appPath))
                        return null;
                }
            }

            return appPath;
        }

        /// <summary>
        /// Acts as a toggle: a hidden or minimized console window is shown, and any other state
        /// hides it. Nothing happens if the window is missing or not loaded. The sender and args
        /// are not read, so null is allowed.
        /// </summary>
        private void OnHotkeyShowConsoleWindow(object sender, HotkeyEventArgs e)
        {
            var window = Program.MainWindow;
            if (window != null && window.IsLoaded)
            {
                switch (window.State)
                {
                    case ShowWindowCommands.Hide:
                    case ShowWindowCommands.ForceMinimize:
                    case ShowWindowCommands.Minimize:
                    case ShowWindowCommands.ShowMinimized:
                    case ShowWindowCommands.ShowMinNoActive:
                        window.Show(ShowWindowCommands.Show);
                        break;
                    default:
                        window.Show(ShowWindowCommands.Hide);
                        break;
                }
            }
        }

        /// <summary>
        /// Only prefixes are logged. For example, a token "abcdefgh" is logged as "abcdef*".
        /// </summary>
        private void IpcServer_AppSetUserEvent(object sender, AppUserEventArgs e)
        {
            _logger.Info($"Set user info: id={TruncateString(e.Id, 13)}, account={TruncateString(e.Account, 3)}, token={TruncateString(e.Token, 6)}, isGuest={e.IsGuest}");
            _cortex.SetUser(e.Id, e.Account, e.Token, e.IsGuest);
        }

        private void IpcServer_AppSetLanguageEvent(object sender, AppLanguageEventArgs e)
        {
            _logger.Info($"Set language: {e.LanguageIetfTag}");
            _cortex.SetLanguageIetfTag(e.LanguageIetfTag);
        }

        private void IpcServer_AppShutdownEvent(object sender, AppShutdownEventArgs e)
        {
            _logger.Info($"Shutdown: {e.ShutdownType}");
            // The host-wide shutdown is used instead of this instance's Shutdown method.
            Program.Shutdown(e.ShutdownType);
        }

        private void IpcServer_AppRestartEvent(object sender, AppRestartEventArgs e)
        {
            _logger.Info("Restart by client.");
            Program.Restart();
        }

        private void SetConsoleHotkey()
        {
            // The hotkey string is parsed by the hotkey library's Register(string, handler)
            // overload.
            var hotkey = "Ctrl+Alt+Shift+F12";
            try
            {
                _hotkeyManager.Register(hotkey, OnHotkeyShowConsoleWindow);
            }
            catch (Exception e)
            {
                _logger.Warn(e, $"Set hotkey for open console failed: {hotkey}");
                // When the hotkey cannot be registered, the toggle runs once directly, so the
                // console's visibility flips even without the hotkey.
                OnHotkeyShowConsoleWindow(null, null);
            }
        }

        /// <summary>
        /// Null, whitespace and short strings come back unchanged. Otherwise the first displayLen
        /// characters plus '*' are returned, for example ("abcdefgh", 3) gives "abc*".
        /// </summary>
        private static string TruncateString(string s, int displayLen)
        {
            if (string.IsNullOrWhiteSpace(s) || s.Length <= displayLen)
                return s;
            return s.Substring(0, displayLen) + '*';
        }
    }

    /// <summary>
    /// Hotkey registration is tied to the main window's handle, so every operation is posted to
    /// that window's dispatcher.
    /// </summary>
    class CortexHotkeyManager : ICortexHotkeyManager
    {
        private readonly Action<Action> _dispatchAction;

        public IHotkeyManager HotkeyManager { get; private set; }

        /// <summary>
        /// The property reads and writes the underlying manager directly, without going through the
        /// dispatcher.
        /// </summary>
        public bool EnableHotkeyEvent
        {
            get => HotkeyManager.EnableHotkeyEvent;
            set => HotkeyManager.EnableHotkeyEvent = value;
        }

        /// <summary>
        /// The dispatcher delegate and window handle are taken from the same window, so
        /// registration and message handling happen on one thread.
        /// </summary>
        public CortexHotkeyManager(MainWindow window)
        {
            _dispatchAction = window.DispatchPost;
            var hotkeyManager = new HotkeyManager();
            hotkeyManager.Initialize(window.HWnd);
            HotkeyManager = hotkeyManager;
        }

        public int GetRegisteredId(ModifierKeys modifiers, int vk)
        {
            return Invoke(() => HotkeyManager.GetRegisteredId(modifiers, vk));
        }

        public int Register(ModifierKeys modifiers, int vk, EventHandler<HotkeyEventArgs> handler)
        {
            return Invoke(() => HotkeyManager.Register(modifiers, vk, handler));
        }

        public int Register(string hotkey, EventHandler<HotkeyEventArgs> handler)
        {
            return Invoke(() => HotkeyManager.Register(hotkey, handler));
        }

        public bool Unregister(int id)
        {
            return Invoke(() => HotkeyManager.Unregister(id));
        }

        public int GetRegisteredId(string hotkey)
        {
            return Invoke(() => HotkeyManager.GetRegisteredId(hotkey));
        }

        public void UnregisterAll()
        {
            // The dummy 0 lets the void call fit the Func<T> shape that Invoke needs.
            Invoke(() =>
            {
                HotkeyManager.UnregisterAll();
                return 0;
            });
        }

        public bool ProcessHotkeyMessage(int msg, IntPtr wParam, IntPtr lParam)
        {
            return Invoke(() => HotkeyManager.ProcessHotkeyMessage(msg, wParam, lParam));
        }

        /// <summary>
        /// Posts func to the dispatcher and blocks the caller on the task's Result until it
        /// completes. An exception thrown by func is stored in the task and then rethrown without
        /// its AggregateException wrapper, so callers see the original exception type.
        /// </summary>
        private T Invoke<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            _dispatchAction.Invoke(() =>
            {
                try
                {
                    tcs.SetResult(func());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            try
            {
                return tcs.Task.Result;
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
        }
    }
}
