/*
 * Hosts the application's borderless main window. It binds window-state commands, makes the
 * bottom-right corner resizable and keeps the glass frame in step through native message handling,
 * and turns messenger notifications into tray icon changes and balloon tips. The constructor binds
 * commands and input handlers. Loaded finishes start-up: it configures the shared main view model,
 * registers message handlers and starts the input proxies. OnSourceInitialized installs a window
 * procedure hook and a thread mouse hook, and OnClosing removes both on a real exit. Tray icon
 * state lives in one list shared by the add, remove and sort helpers, and closing becomes hiding
 * unless the app marked a user exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using CefSharp.Wpf;
using Ixtelin.Evnelia.Model.BigData.Interfaces;
using Ixtelin.Evnelia.Model.Community;
using Ixtelin.Evnelia.Model.Gamecast;
using Ixtelin.Evnelia.Model.Games;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.BigData;
using Ixtelin.Evnelia.Services.System;
using Ixtelin.Evnelia.View;
using Ixtelin.Evnelia.View.Community;
using Ixtelin.Evnelia.View.GameCast;
using Ixtelin.Evnelia.View.Games;
using Ixtelin.Evnelia.ViewModel;
using Ixtelin.Evnelia.ViewModel.Commons;
using Ixtelin.Evnelia.ViewModel.Community;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.WPF.Library;
using Ixtelin.WPF.Library.Controls;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Ixtelin.WPF.Library.MVVM.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtelin.Evnelia.Services.Core;
using Ixtelin.Evnelia.Services.WindowsSystem;

namespace Ixtelin.Evnelia.GUI
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region BorderMouseEffectTool

        /// <summary>
        /// True while the cursor is inside the 18-unit bottom-right corner zone tested in WndProc.
        /// As a dependency property, its changes are visible to bindings on the window.
        /// </summary>
        public bool IsBorderBottomRightMouseOver
        {
            get { return (bool)GetValue(IsBorderBottomRightMouseOverProperty); }
            set { SetValue(IsBorderBottomRightMouseOverProperty, value); }
        }

        /// <summary>
        /// True from a non-client left button down until the matching button up, whether real or
        /// posted by HookMessageProc. While it is set, WM_NCMOUSELEAVE keeps the corner hover
        /// state.
        /// </summary>
        public bool IsBorderPressed
        {
            get
            {
                return (bool)this.GetValue(IsBorderPressedProperty);
            }
            set
            {
                this.SetValue(IsBorderPressedProperty, value);
            }
        }

        /// <summary>
        /// Registered with a default of false, so the corner is not marked as hovered until the
        /// first hit test sets it.
        /// </summary>
        public static readonly DependencyProperty IsBorderBottomRightMouseOverProperty =
            DependencyProperty.Register("IsBorderBottomRightMouseOver", typeof(bool), typeof(MainWindow),
                                        new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsBorderPressedProperty =
            DependencyProperty.Register("IsBorderPressed", typeof(bool), typeof(MainWindow),
                                        new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Kept so that OnClosing can remove the same WndProc hook that OnSourceInitialized added.
        /// </summary>
        private HwndSource _hwndSource;
        /// <summary>
        /// Handle of the thread mouse hook. It is zero before installation and again after
        /// OnClosing unhooks it, so the unhook runs at most once.
        /// </summary>
        private IntPtr _hookHandle;
        /// <summary>
        /// Target window for the WM_NCLBUTTONUP message that HookMessageProc posts.
        /// </summary>
        private IntPtr _windowHandle;

        #region System Mouse Hook
        /// <summary>
        /// Signature of a native hook callback. For a mouse hook, wParam carries the mouse message
        /// identifier.
        /// </summary>
        public delegate IntPtr HookProc(int nCode, int wParam, IntPtr lParam);

        /// <summary>
        /// WH_MOUSE is the thread-scoped mouse hook installed in OnSourceInitialized.
        /// </summary>
        public enum HookType : int
        {
            WH_MOUSE = 7,
            WH_MOUSE_LL = 14,
        }

        /// <summary>
        /// Subset of Win32 window message identifiers. WndProc casts every message to this type,
        /// acts only on the non-client ones, and lets every other value fall through the switch.
        /// </summary>
        public enum WM_MESSAGES : uint
        {
            WM_LBUTTONUP = 514u,
            WM_NCHITTEST = 132u,
            WM_NCMOUSELEAVE = 674u,
            WM_NCLBUTTONDOWN = 161u,
            WM_NCLBUTTONUP = 162u,
        }

        /// <summary>
        /// Called with a zero module handle and the current thread id, so the hook only sees mouse
        /// messages belonging to the UI thread.
        /// </summary>
        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll", CallingConvention = CallingConvention.StdCall)]
        static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, int wParam, IntPtr lParam);

        /// <summary>
        /// Queues a message without waiting, so the reset runs later on the window's own message
        /// loop rather than inside the hook callback.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int GetCurrentThreadId();

        /// <summary>
        /// Holds the delegate passed to SetWindowsHookEx. Native code keeps only a function
        /// pointer, so without this field the garbage collector could reclaim the delegate while
        /// the hook is still installed.
        /// </summary>
        private HookProc _hookProc;

        #endregion

        #endregion

        private void HandleFocusEffects()
        {
            RoutedEventHandler focusControlEH = (s, e) =>
            {
                return;
            };
            this.AddHandler(Keyboard.GotKeyboardFocusEvent, focusControlEH, true);

            RoutedEventHandler loseFocusControlEH = (s, e) =>
            {

                return;
            };
            this.AddHandler(Keyboard.LostKeyboardFocusEvent, loseFocusControlEH, true);
        }

        #region Private Fields

        /// <summary>
        /// Set of active tray icon states, seeded with Normal. AddTrayIconState keeps it free of
        /// duplicates, and SetTrayIcon sorts it and shows the first entry, so the state with the
        /// lowest enum value wins. Only Offline, SyncingGameSave and Boosted are ever removed, so
        /// Normal stays in the list.
        /// </summary>
        private List<TrayIconState> _trayIconPrioritySet = new List<TrayIconState>() { TrayIconState.Normal };

        #endregion

        #region Constructor

        public MainWindow()
        {
            // Command bindings are added after InitializeComponent has built the window. The start
            // location is set before the window is first shown.
            InitializeComponent();
            InitWindowStateCommandBinding();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;//初始主窗口位置

            this.Loaded += MainWindow_Loaded;
            this.SourceInitialized += MainWindow_SourceInitialized;
            // A left click on the window navigates through NavigationProxy and marks the event
            // handled. When keyboard focus is in the embedded ChromiumWebBrowser, the click is
            // left alone for the browser.
            this.MouseLeftButtonDown += (s, e) =>
            {
                var controller = Keyboard.FocusedElement as ChromiumWebBrowser;
                if (controller != null)
                {
                    return;
                }
                NavigationProxy.Navigate(this, true);
                e.Handled = true;
            };

            this.PreviewKeyDown += MainWindow_PreviewKeyDown;

            // Applies the work-area-based minimum size once before the first show; OnStateChanged
            // reapplies it later.
            SetMinSize();

            RegisterNewFeaturesIntro();
        }

        /// <summary>
        /// Registers feature intro number 1 with the shared intro manager. The title, description
        /// and link are resource keys. The screenshot views are built by factories only when the
        /// manager asks for them, and the navigate action opens the GameCast page.
        /// </summary>
        private void RegisterNewFeaturesIntro()
        {
            NewFeatureIntroManager mgr = NewFeatureIntroManager.Default;
            NewFeature newFeature1 = new NewFeature {
                ID = 1,
                TitleKey = "GameCast_FeatureIntro1_Title",
                IntroKey = "GameCast_FeatureIntro1_Description",
                LinkKey = "GameCast_FeatureIntro1_Link",
                CreateSimpleScreenshotAction = () =>
                    {
                        return new View.GameCast.NewFeature1SimpleScreenshot();
                    },
                CreateDetailScreenshotAction = () =>
                    {
                        return new View.GameCast.NewFeature1DetailScreenshot();
                    },
                NavigateToIntroAction = NavigateToGameCastNewFeature1Intro
            };
            mgr.Register(newFeature1);
        }
        private void NavigateToGameCastNewFeature1Intro()
        {
            // Switches the main navigation view model, which holds the active page, to the
            // GameCast page.
            VMMainNavigation vmMainNavigation = ViewModelLocator.MainWindowVM.ActiveVM as VMMainNavigation;
            vmMainNavigation.NavigateTo(MainNavigationType.GameCast);
        }

        /// <summary>
        /// Runs when the native window handle first exists. This event is raised from
        /// base.OnSourceInitialized in the override below, so SystemManager receives the handle
        /// before the hooks are installed.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            IntPtr mainWindowPtr = new WindowInteropHelper(this).Handle;
            SystemManager.Instance.Initlize(mainWindowPtr);
        }

        #endregion

        #region Base Window CommandHandlers

        /// <summary>
        /// Finishes start-up once the visual tree is loaded. The shared main view model is fetched
        /// first and its lookup time is logged. It then gets the modal host panel, the tray window
        /// and a suspension window factory, and only after that becomes the DataContext, so
        /// bindings see a configured object. Message handlers and input proxies are registered
        /// next. The window becomes opaque after a 50 ms yield, and the OpenH264 check runs last
        /// with every failure swallowed.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the newly shown window to the foreground before the slower start-up work
            // begins.
            this.Activate();

            // Times only the ViewModelLocator.MainWindowVM access; the difference is a TimeSpan
            // printed in the log.
            var t1 = DateTime.Now;
            var mainWindowVm = ViewModelLocator.MainWindowVM;
            var t2 = DateTime.Now;

            UtilityHelper.PrintLog(String.Format("[MainWindow] [MainWindow_Loaded] MainWindowVM init time: {0}", t2 - t1));

            mainWindowVm.ModalWindowsHost = ModelWindowPanel;

            mainWindowVm.StartApplication();

            mainWindowVm.SystemTrayWindow = new SystemTrayWindow();
            // Passes a factory rather than an instance, so the view model decides when a
            // SuspensionWindow is created.
            mainWindowVm.SetCreateSuspensionWindow(() => new SuspensionWindow());

            DataContext = mainWindowVm;

            RegisterBoostAndRestoreNotificationMessage();

            RegisterStreamingTipNotificationMessage();

            RegisterShareFileTipNotificationMessage();

            RegisterLanguageChangedMessage();

            RegisterGameSaveSyncStateChangedNotificationMessage();

            RegisterNetworkStateChangedNotification();

            RegisterShowCortexUpdateNotification();

            MouseProxy.Initialize();
            KeyboardProxy.Initialize();
            Gamepad.Initialize();

            // The await yields to the dispatcher, so layout and rendering of the bound content can
            // run before opacity is raised to 1.
            await Task.Delay(50);
            this.Opacity = 1;

            try
            {
                // The handler is subscribed before the diagnosis starts, so a completion raised
                // during DiagnoseOpenH264 is not missed. On completion the encoder list is
                // requested, and any exception there is ignored.
                ActivationInfoService.ComponentsDiagnoseManager.Instance.ComponentDownloadCompleted += (__, ___) =>
                    {
                        try
                        {
                            Component.FPSServiceEx.FPSService.Instance.GetEncoderListAsync();
                        }
                        catch
                        {
                            //ignore
                        }
                    };
                ActivationInfoService.ComponentsDiagnoseManager.Instance.DiagnoseOpenH264(null, null);
            }
            catch
            {
                //ignore 
            }
        }

        /// <summary>
        /// Reapplies the minimum size on every state change, before the base class raises
        /// StateChanged.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            SetMinSize();
            base.OnStateChanged(e);
        }

        /// <summary>
        /// Caps the minimum size at 1366 by 728 or at the work area, whichever is smaller. On a
        /// 1280 by 680 work area, both minimums equal the work area and the window is also resized
        /// to fill it exactly. On a 1920 by 1040 work area, the minimums become 1366 and 728 and
        /// Width and Height are left alone.
        /// </summary>
        private void SetMinSize()
        {
            MinWidth = Math.Min(SystemParameters.WorkArea.Width, 1366d);
            MinHeight = Math.Min(SystemParameters.WorkArea.Height, 728d);
            if (MinWidth == SystemParameters.WorkArea.Width)
            {
                Width = MinWidth;
            }
            if (MinHeight == SystemParameters.WorkArea.Height)
            {
                Height = MinHeight;
            }
        }

        /// <summary>
        /// Window procedure hook for non-client messages. It never sets handled and always returns
        /// zero, so WPF and WindowChrome still process every message; this hook only adjusts the
        /// chrome and the border flags alongside.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            var wMsg = (WM_MESSAGES)msg;
            switch (wMsg)
            {
                case WM_MESSAGES.WM_NCHITTEST:
                    {
                        // On a hit test, lParam holds the cursor in screen coordinates, which are
                        // converted to window coordinates. If the distances from the right edge
                        // and from the bottom edge both lie between 0 and 18, the cursor is in the
                        // corner zone and the resize border widens to 18 so that the zone resizes.
                        // Anywhere else it goes back to 2. Example: ActualWidth 1366 and X 1355
                        // give 11, inside; X 1340 gives 26, outside.
                        var me = GetMouseLocationFormLParam(lParam);
                        if (ActualWidth - me.X <= 18 && ActualWidth - me.X >= 0 &&
                            ActualHeight - me.Y <= 18 && ActualHeight - me.Y >= 0)
                        {
                            IsBorderBottomRightMouseOver = true;
                            WindowChrome.GetWindowChrome(this).ResizeBorderThickness = new Thickness(18);
                        }
                        else
                        {
                            IsBorderBottomRightMouseOver = false;
                            WindowChrome.GetWindowChrome(this).ResizeBorderThickness = new Thickness(2);
                        }
                    }
                    break;
                // While a border drag holds the button down, leaving the non-client area must not
                // clear the corner hover state.
                case WM_MESSAGES.WM_NCMOUSELEAVE:
                    if (!IsBorderPressed)
                    {
                        IsBorderBottomRightMouseOver = false;
                    }
                    break;
                // The glass frame is 0 for the whole press and returns to 1 on release;
                // HookMessageProc makes sure the release path runs.
                case WM_MESSAGES.WM_NCLBUTTONDOWN:
                    IsBorderPressed = true;

                    WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(0);

                    break;
                case WM_MESSAGES.WM_NCLBUTTONUP:
                    IsBorderPressed = false;

                    WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Thread mouse hook callback, where wParam is the mouse message. Only a client-area left
        /// button up is acted on. CallNextHookEx is always called at the end, so other hooks on the
        /// chain still receive every message.
        /// </summary>
        private IntPtr HookMessageProc(int nCode, int wParam, IntPtr lParam)
        {
            var eventWParam = (WM_MESSAGES)wParam;
            if (eventWParam == WM_MESSAGES.WM_LBUTTONUP)
            {
                try
                {
                    if (IsBorderPressed)
                    {
                        // While a border drag is held, the matching non-client button-up is not
                        // always delivered, which would leave IsBorderPressed set and the glass
                        // frame at 0. Posting WM_NCLBUTTONUP ourselves on any client button-up
                        // runs WndProc's reset path.
                        PostMessage(_windowHandle, (int)WM_MESSAGES.WM_NCLBUTTONUP, 0, 0);
                    }
                }
                catch (Exception exc)
                {
                    UtilityHelper.PrintLog(String.Format("MainWindow HookMessageProc PostMessage failed.\r\n{0}", exc));
                }
            }
            return CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// lParam packs x in the low 16 bits and y in the high 16 bits. Casting each to short keeps
        /// the negative coordinates of monitors left of or above the primary one. Example:
        /// 0x00C8FFF6 gives x -10 and y 200. Truncating to int first keeps this working when IntPtr
        /// is 64 bits.
        /// </summary>
        public Point GetMouseLocationFormLParam(IntPtr lParam)
        {
            int value = unchecked((int)lParam.ToInt64());
            return PointFromScreen(new Point((short)(value & 0xFFFF), (short)((value >> 16) & 0xFFFF)));
        }
        #endregion

        #region RegisterNotifyEvent

        #region RegisterBoostAndRestoreNotificationMessage
        /// <summary>
        /// Registers this window as a recipient, so the messenger routes boost and restore state
        /// changes to the handler below.
        /// </summary>
        private void RegisterBoostAndRestoreNotificationMessage()
        {
            Messenger.Default.Register<GameBoostAndRestoreNotifyMessage>(
                this, ReceivedBoostAndRestoreNotificationMessage);
        }
        /// <summary>
        /// Dispatches one boost or restore state to its action; unknown states are ignored.
        /// Together the four actions manage the Boosted tray state, one shared balloon tip view and
        /// the exit-game-desktop window.
        /// </summary>
        private void ReceivedBoostAndRestoreNotificationMessage(GameBoostAndRestoreNotifyMessage msg)
        {
            switch (msg.State)
            {
                case BoostOrRestoreState.Boosting:
                    BoostingAction(msg);
                    break;
                case BoostOrRestoreState.Boosted:
                    BoostedAction();
                    break;
                case BoostOrRestoreState.Restoring:
                    RestoringAction(msg);
                    break;
                case BoostOrRestoreState.Restored:
                    RestoredAction();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Marks the tray as Boosted on the UI thread. The balloon tip is skipped when boosting
        /// runs as part of starting with Windows or when the app was started from the launcher.
        /// Otherwise one view is created lazily and reused until BoostedAction or RestoredAction
        /// closes and clears it.
        /// </summary>
        private void BoostingAction(GameBoostAndRestoreNotifyMessage msg)
        {
            DispatcherHelper.Invoke(() =>
            {
                AddTrayIconState(TrayIconState.Boosted);
                SetTrayIcon();

                if (msg.IsStartingWithWindows)
                {
                    return;
                }


                if (!msg.IsStartFromLauncher)
                {
                    if (_boostRestoreBalloonTipView == null)
                    {
                        _boostRestoreBalloonTipView = new BoostRestoreBalloonTipView();
                    }

                    appNotifyIcon.ShowCustomBalloonTip(_boostRestoreBalloonTipView);
                }

            });
        }

        /// <summary>
        /// The boost button is hidden from the calling thread, while window work is marshalled to
        /// the UI thread. When the game desktop is enabled, a new exit window is shown without
        /// taking focus. Any open boost balloon is then closed and its field cleared, so the next
        /// boost creates a new view.
        /// </summary>
        private void BoostedAction()
        {
            ViewModelLocator.MainWindowVM.IsShowBoostButton = false;

            DispatcherHelper.Invoke(() =>
            {
                var isGameDestopEnable = ServiceLocator.GameBoostService.CheckGameDesktopEnable();
                if (isGameDestopEnable)
                {
                    _exitGameDesktopWindow = new ExitGameDesktopWindow();
                    _exitGameDesktopWindow.ShowActivated = false;
                    _exitGameDesktopWindow.Show();
                }

                if (_boostRestoreBalloonTipView != null)
                {
                    appNotifyIcon.CloseCustomBalloonTip(_boostRestoreBalloonTipView);
                    _boostRestoreBalloonTipView = null;
                }
            });
        }

        /// <summary>
        /// Shows the same shared balloon view as boosting, unless started from the launcher. It
        /// also closes the exit-game-desktop window that was opened when boosting completed.
        /// </summary>
        private void RestoringAction(GameBoostAndRestoreNotifyMessage msg)
        {
            DispatcherHelper.Invoke(() =>
            {
                if (!msg.IsStartFromLauncher)
                {
                    if (_boostRestoreBalloonTipView == null)
                    {
                        _boostRestoreBalloonTipView = new BoostRestoreBalloonTipView();
                    }
                    appNotifyIcon.ShowCustomBalloonTip(_boostRestoreBalloonTipView);
                }

                if (_exitGameDesktopWindow != null)
                {
                    _exitGameDesktopWindow.Close();
                }
            });
        }

        /// <summary>
        /// Reverses the boosting actions: the boost button returns, the Boosted tray state is
        /// dropped, the icon is recomputed, and any balloon tip is closed.
        /// </summary>
        private void RestoredAction()
        {
            ViewModelLocator.MainWindowVM.IsShowBoostButton = true;

            DispatcherHelper.Invoke(() =>
            {
                RemoveTrayIconState(TrayIconState.Boosted);
                SetTrayIcon();

                if (_boostRestoreBalloonTipView != null)
                {
                    appNotifyIcon.CloseCustomBalloonTip(_boostRestoreBalloonTipView);
                    _boostRestoreBalloonTipView = null;
                }
            });
        }
        #endregion

        #region RegisterStreamingTipNotificationMessage

        /// <summary>
        /// Shared between boosting and restoring; null means no boost balloon is shown.
        /// </summary>
        private BoostRestoreBalloonTipView _boostRestoreBalloonTipView;
        private ExitGameDesktopWindow _exitGameDesktopWindow;
        /// <summary>
        /// Created on the first show request and cleared on hide, so each hide-then-show cycle
        /// builds a new tip with height 75.
        /// </summary>
        private StreamingTip _streamTip;
        private void RegisterStreamingTipNotificationMessage()
        {
            // StreamingStatusShower raises a plain event rather than a messenger message. The
            // handler is marshalled to the UI thread because the balloon views are UI elements.
            StreamingStatusShower.Instance.OnTipStatusChanged += (s,e) =>
                {
                    DispatcherHelper.Invoke(() =>
                        {
                            //如果要显示Tip
                            if (e.IsShowTip)
                            {
                                if (_streamTip == null)
                                {
                                    _streamTip = new StreamingTip();
                                    _streamTip.Height = 75;
                                }
                                appNotifyIcon.ShowCustomBalloonTip(_streamTip);
                            }
                            else // 否则关闭Balloon
                            {
                                if (_streamTip != null)
                                {
                                    appNotifyIcon.CloseCustomBalloonTip(_streamTip);
                                    _streamTip = null;
                                }
                            }
                        });
                };
        }
        #endregion

        #region RegisterGameSaveSyncStateChangedNotificationMessage

        /// <summary>
        /// Any sync state other than Comlete shows the syncing icon, and Comlete removes it.
        /// BeginInvoke queues the update without waiting, so the sender is not blocked by the UI
        /// thread.
        /// </summary>
        private void RegisterGameSaveSyncStateChangedNotificationMessage()
        {
            Messenger.Default.Register<NotificationMessage<GameSaveSyncState>>(
                this, ReceivedGameSaveSyncStateChangedNotificationMessage);
        }

        private void ReceivedGameSaveSyncStateChangedNotificationMessage(
            NotificationMessage<GameSaveSyncState> msg)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (msg.Content != GameSaveSyncState.Comlete)
                {
                    AddTrayIconState(TrayIconState.SyncingGameSave);
                    SetTrayIcon();
                }
                else
                {
                    RemoveTrayIconState(TrayIconState.SyncingGameSave);
                    SetTrayIcon();
                }
            }));
        }

        #endregion

        #region RegisterShowCortexUpdateNotification

        /// <summary>
        /// Registers for update notifications. They are shown as a balloon only while the window is
        /// minimized; in any other state the message is dropped.
        /// </summary>
        public void RegisterShowCortexUpdateNotification()
        {
            Messenger.Default.Register<ShowCortexUpdateNotificationMessage>(
                this, ReceivedShowCortexUpdateNotification);
        }

        private void ReceivedShowCortexUpdateNotification(ShowCortexUpdateNotificationMessage e)
        {
            if (WindowState == WindowState.Minimized)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // A new view model and view are made for every notification, and the
                        // Closed handler is attached before the balloon is shown.
                        var vm = new VMCortexUpdateNotification();
                        vm.Closed += VMCortexUpdateNotification_Closed;
                        var view = new CortexUpdateTipView();
                        view.DataContext = vm;
                        appNotifyIcon.ShowCustomBalloonTip(view,System.Windows.Controls.Primitives.PopupAnimation.Scroll);
                    });
            }
        }

        /// <summary>
        /// Detaches itself so this window no longer holds the view model after closing. It then
        /// closes the balloon through the view the view model reports, if there is one.
        /// </summary>
        private void VMCortexUpdateNotification_Closed(object sender, EventArgs e)
        {
            VMCortexUpdateNotification vm = sender as VMCortexUpdateNotification;
            vm.Closed -= VMCortexUpdateNotification_Closed;
            if (vm.View != null)
            {
                appNotifyIcon.CloseCustomBalloonTip(vm.View);
            }
        }
        #endregion

        #region RegisterNetworkStateChangedNotification
        /// <summary>
        /// Manual offline mode always shows the Offline state, whatever the reported status.
        /// Otherwise Offline follows NetworkStatus.Offline, and any other status removes it.
        /// </summary>
        public void RegisterNetworkStateChangedNotification()
        {
            Messenger.Default.Register<NotificationMessage<NetworkChangedNotifyMessage>>(
                this, ReceivedNetworkChangedNotifyMessage);
        }

        private void ReceivedNetworkChangedNotifyMessage(NotificationMessage<NetworkChangedNotifyMessage> msg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (msg.Content.IsManualOfflineMode)
                {
                    AddTrayIconState(TrayIconState.Offline);
                    SetTrayIcon();
                }
                else
                {
                    if (msg.Content.Status == NetworkStatus.Offline)
                    {
                        AddTrayIconState(TrayIconState.Offline);
                        SetTrayIcon();
                    }
                    else
                    {
                        RemoveTrayIconState(TrayIconState.Offline);
                        SetTrayIcon();
                    }
                }
            });
        }
        #endregion RegisterNetworkStateChangedNotification

        #region RegisterShareFileTipNotificationMessage

        /// <summary>
        /// Current CloseTip handler, kept so the next share-file message can detach it before
        /// attaching its own.
        /// </summary>
        private EventHandler _shareFileTipCloseHandler;
        private void RegisterShareFileTipNotificationMessage()
        {
            Messenger.Default.Register<ShareFileTipNotificationMessage>(
                this, (msg) =>
                {
                    // The shared view model is reused and its tip content is replaced on every
                    // message. A new view is made for each message, and its CloseTip handler
                    // replaces the previous tip's one, so only the shown view is closed.
                    var vm = ViewModelLocator.ShareFileBalloonTipVM;
                    vm.ShareFileTip = msg.ShareFileTip;
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        var tipView = new ShareFileBalloonTipView { DataContext = vm };
                        vm.CloseTip -= _shareFileTipCloseHandler;
                        _shareFileTipCloseHandler = (s, e) =>
                            {
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        appNotifyIcon.CloseCustomBalloonTip(tipView);
                                    });
                            };
                        vm.CloseTip += _shareFileTipCloseHandler;
                        // The tip is shown with the scroll animation and a timeout argument of
                        // 5000 passed to the tray icon.
                        appNotifyIcon.ShowCustomBalloonTip(tipView, System.Windows.Controls.Primitives.PopupAnimation.Scroll, 5000);
                    });
                });
        }
        #endregion
        #endregion

        #region WindowEvents
        /// <summary>
        /// Runs once the native window exists; base.OnSourceInitialized raises SourceInitialized
        /// first. The WndProc hook and the thread mouse hook are then installed. After a one-second
        /// wait the glass frame is set to 1, the same value that WndProc and the show command
        /// restore.
        /// </summary>
        protected override async void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            _hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (_hwndSource != null)
            {
                _hwndSource.AddHook(this.WndProc);
            }

            WindowInteropHelper helper = new WindowInteropHelper(this);
            _windowHandle = helper.Handle;
            _hookProc = new HookProc(HookMessageProc);
            _hookHandle = SetWindowsHookEx(
                HookType.WH_MOUSE,
                _hookProc,
                IntPtr.Zero,
                GetCurrentThreadId());

            await Task.Delay(1000);
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
        }

        /// <summary>
        /// Disposes the tray icon once the window has closed, before the base class raises Closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            appNotifyIcon.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Unless the app flagged a user exit, closing runs the Hide command and the close is
        /// cancelled, so the window goes to the tray. On a real exit, the main view model is
        /// cleaned up and both native hooks are removed. Clearing _hookHandle keeps a second
        /// closing pass from unhooking again.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!((App)App.Current).UserExit)
            {
                AppCommands.Hide.Execute(null, Application.Current.MainWindow);
                e.Cancel = true;
            }
            else
            {
                VMMainWindow viewModel = ViewModelLocator.MainWindowVM;

                viewModel.Cleanup();

                if (_hookHandle != IntPtr.Zero)
                {
                    UnhookWindowsHookEx(_hookHandle);
                    _hookHandle = IntPtr.Zero;
                }

                if (_hwndSource != null)
                {
                    _hwndSource.RemoveHook(this.WndProc);
                }
            }

            base.OnClosing(e);
        }
        #endregion

        #region ChromelessWindow Part
        #region App CommandHandlers

        /// <summary>
        /// Animates opacity from 0 to 1 over three seconds. The completion handler detaches itself,
        /// so the animation keeps no reference to it.
        /// </summary>
        private void FadeWindow()
        {
            AllowsTransparency = true;
            DoubleAnimation fadeWindowAnimation = new DoubleAnimation
            {
                From = 0.0,
                To = 1.0,
                Duration = new Duration(TimeSpan.FromSeconds(3.0)),
            };
            EventHandler l_fadeWindowCompletedEventHandler = null;
            l_fadeWindowCompletedEventHandler = (e, o) =>
            {
                fadeWindowAnimation.Completed -= l_fadeWindowCompletedEventHandler;
            };
            fadeWindowAnimation.Completed += l_fadeWindowCompletedEventHandler;
            this.BeginAnimation(Window.OpacityProperty, fadeWindowAnimation);
        }

        /// <summary>
        /// Binds the app-wide window commands to this window. Minimize, Maximize and Normal each
        /// have a CanExecute check that disables the command when the window is already in that
        /// state. The other commands are always executable.
        /// </summary>
        private void InitWindowStateCommandBinding()
        {
            CommandBinding cmdClose = new CommandBinding(AppCommands.Close);
            cmdClose.Executed += MainWindowClose_Executed;
            CommandBindings.Add(cmdClose);

            CommandBinding cmdCloseWithTip = new CommandBinding(AppCommands.CloseWithTip);
            cmdCloseWithTip.Executed += MainWindowCloseWithTip_Executed;
            CommandBindings.Add(cmdCloseWithTip);

            CommandBinding cmdMinimize = new CommandBinding(
                AppCommands.Minimize,
                MainWindowMinimize_Executed,
                MainWindowMinimize_CanExecute);
            CommandBindings.Add(cmdMinimize);

            CommandBinding cmdMaximize = new CommandBinding(
                AppCommands.Maximize,
                MainWindowMaximize_Executed,
                MainWindowMaximize_CanExecute);
            CommandBindings.Add(cmdMaximize);

            CommandBinding cmdNormal = new CommandBinding(
                AppCommands.Normal,
                MainWindowNormal_Executed,
                MainWindowNormal_CanExecute);
            CommandBindings.Add(cmdNormal);

            CommandBinding cmdShow = new CommandBinding(AppCommands.Show, MainWindowShow_Executed);
            CommandBindings.Add(cmdShow);

            CommandBinding cmdHide = new CommandBinding(AppCommands.Hide, MainWindowHide_Executed);
            CommandBindings.Add(cmdHide);
        }

        /// <summary>
        /// Shows the window only when it is hidden, then always activates it, so an already visible
        /// window still comes to the front.
        /// </summary>
        private void ShowWindowCore()
        {
            if (!IsVisible)
                Show();

            Activate();
        }

        /// <summary>
        /// Restores the window and records Normal as the last state in the user config, when
        /// DataRepository holds that entry.
        /// </summary>
        private void MainWindowNormal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Normal;
            ShowWindowCore();
            var userConfig = DataRepository.Default["UserConfig"] as Evnelia.Model.System.UserConfig;
            if (userConfig != null)
            {
                userConfig.LastWindowState = WindowState.Normal;
            }
        }

        private void MainWindowNormal_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindowState != WindowState.Normal;
        }

        /// <summary>
        /// Maximizes the window and records Maximized as the last state, under the same condition
        /// as the Normal command.
        /// </summary>
        private void MainWindowMaximize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Maximized;
            ShowWindowCore();
            var userConfig = DataRepository.Default["UserConfig"] as Evnelia.Model.System.UserConfig;
            if (userConfig != null)
            {
                userConfig.LastWindowState = WindowState.Maximized;
            }
        }

        private void MainWindowMaximize_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindowState != WindowState.Maximized;
        }

        /// <summary>
        /// Minimizing records no last state and keeps the window visible; hiding to the tray is
        /// done by the Hide command.
        /// </summary>
        private void MainWindowMinimize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MainWindowMinimize_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = WindowState != WindowState.Minimized;
        }

        /// <summary>
        /// Set while MainWindowShow_Executed changes a minimized window back to Normal, so
        /// OnWindowStateChanged does not report that change as a user resize.
        /// </summary>
        private bool _isShowing;

        /// <summary>
        /// Waits 100 ms, shows and activates the window, then restores it if minimized, with
        /// _isShowing set around that change. After another 500 ms the glass frame returns to 1,
        /// undoing the 0 set by Hide.
        /// </summary>
        private async void MainWindowShow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            await Task.Delay(100);
            ShowWindowCore();
            _isShowing = true;
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            _isShowing = false;

            await Task.Delay(500);
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
        }

        /// <summary>
        /// Drops the glass frame and minimizes. After 200 ms it hides only if the window is still
        /// minimized, so a show or restore that happened in between leaves it visible.
        /// </summary>
        private async void MainWindowHide_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(0);
            WindowState = WindowState.Minimized;
            await Task.Delay(200);
            if (WindowState == WindowState.Minimized)
            {
                Hide();
            }
        }

        /// <summary>
        /// Shuts the app down at once, without confirmation, when CheckIsSharingFileWhenExit
        /// returns false.
        /// </summary>
        private void MainWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckIsSharingFileWhenExit())
            {
                var app = (App)Application.Current;
                app.ShutdownApp();
            }
        }

        /// <summary>
        /// Dialog view model of an open exit prompt, or null when none is open. Repeated commands
        /// reuse the open prompt instead of stacking new ones.
        /// </summary>
        private VMDialogWindow _exitAppTipDialogWnd;
        private void MainWindowCloseWithTip_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckIsSharingFileWhenExit())
            {
                if (_exitAppTipDialogWnd == null)
                {
                    _exitAppTipDialogWnd = ViewModelLocator.DialogWindowVM;
                    _exitAppTipDialogWnd.Caption = UtilityHelper.GetStringResources("ConfirmTitle");
                    _exitAppTipDialogWnd.Content = UtilityHelper.GetStringResources("Systray_ExitTipTitle");
                    _exitAppTipDialogWnd.CancelButtonContent = UtilityHelper.GetStringResources("NoTitle");
                    _exitAppTipDialogWnd.ConfirmButtonContent = UtilityHelper.GetStringResources("YesTitle");
                    _exitAppTipDialogWnd.ShowCancelButton = true;

                    // Clears the field on any close, so the next command configures a fresh
                    // dialog; only an OK result shuts the app down.
                    _exitAppTipDialogWnd.Closed += (s, args) =>
                    {
                        _exitAppTipDialogWnd = null;
                        if (args.Result == Evnelia.Model.System.DialogResult.OK) //yes
                        {
                            var app = (App)Application.Current;
                            app.ShutdownApp();
                        }
                    };
                }
                _exitAppTipDialogWnd.Show();
            }
        }

        private bool CheckIsSharingFileWhenExit()
        {
            return false;
        }

        #endregion

        #region Control Click Sound


        /// <summary>
        /// Handles click events bubbling from any ButtonBase under the layout root; the kind of
        /// sound is chosen from the clicked element.
        /// </summary>
        private void LayoutRoot_ButtonBase_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase)
            {
                SoundType soundType = PlaySoundService.GetSoundType(e.OriginalSource as DependencyObject);
                PlaySoundService.PlaySoundAsync(soundType);
            }
        }

        /// <summary>
        /// Focus events from other elements are ignored; only list box items and menu items get the
        /// hover sound.
        /// </summary>
        private void LayoutRoot_FrameworkElement_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Keyboard.FocusedElement is ListBoxItem || Keyboard.FocusedElement is MenuItem)
            {
                //because listbox select will occur click event, so not play sound here.
                PlaySoundService.PlaySoundAsync(SoundType.ControlHover);
            }
        }
        #endregion

        #region HandleTouchAndManipulationBoundaryFeedback

        /// <summary>
        /// Plays the hover sound when the pointer enters the tray context menu.
        /// </summary>
        private void TrayIconContextMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            PlaySoundService.PlaySoundAsync(SoundType.ControlHover);
        }

        /// <summary>
        /// Marking boundary feedback handled stops WPF from shifting the window when a touch
        /// manipulation reaches its limit.
        /// </summary>
        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            //https://connect.microsoft.com/VisualStudio/feedback/details/381355/manipulationboundaryfeedback-issue
            e.Handled = true;
        }



        #endregion

        #region LanguageChanged
        /// <summary>
        /// On a language change, refreshes the two tray menu headers from string resources.
        /// </summary>
        public void RegisterLanguageChangedMessage()
        {
            Messenger.Default.Register<NotificationMessage<LanguageType>>(this, (msg) =>
            {
                miSystrayShowWindow.Header = UtilityHelper.GetStringResources("Systray_ShowWindowTitle");
                miSystrayExit.Header = UtilityHelper.GetStringResources("Systray_ExitTitle");
            });
        }
        #endregion LanguageChanged

        /// <summary>
        /// Alt+F4 arrives as Key.System with F4 in SystemKey, so the real key is read from there.
        /// The modifiers must be exactly Alt. The press hides the window instead of closing it and
        /// is marked handled, so the default close does not run.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (Keyboard.Modifiers == ModifierKeys.Alt && key == Key.F4)
            {
                Evnelia.Model.System.AppCommands.Hide.Execute(null, this);
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Sorts the state list and maps its first entry to an icon from the shared
        /// TrayIconRepository. A state without a case leaves the current icon unchanged. Every add
        /// or remove in this window is followed by a call here.
        /// </summary>
        private void SetTrayIcon()
        {
            if (_trayIconPrioritySet.Count < 0)
            {
                return;
            }
            ReSort(ref _trayIconPrioritySet);
            var vm = ViewModelLocator.MainWindowVM;
            switch (_trayIconPrioritySet[0])
            {
                case TrayIconState.Normal:
                    vm.NotifyIconImageSource = Singleton<TrayIconRepository>.Instance.NormalStateIcon;
                    break;
                case TrayIconState.Offline:
                    vm.NotifyIconImageSource = Singleton<TrayIconRepository>.Instance.OfflineStateIcon;
                    break;
                case TrayIconState.SyncingGameSave:
                    vm.NotifyIconImageSource = Singleton<TrayIconRepository>.Instance.SyncingGameSavesIcon;
                    break;
                case TrayIconState.Boosted:
                    vm.NotifyIconImageSource = Singleton<TrayIconRepository>.Instance.BoostedStateIcon;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Adding a state that is already present does nothing, so the list never holds duplicates.
        /// </summary>
        private void AddTrayIconState(TrayIconState state)
        {
            if (_trayIconPrioritySet.Any(s => s == state))
            {
                return;
            }
            _trayIconPrioritySet.Add(state);
        }
        /// <summary>
        /// Removing an absent state does nothing. Because there are no duplicates, List.Remove
        /// drops the only occurrence.
        /// </summary>
        private void RemoveTrayIconState(TrayIconState state)
        {
            if (!_trayIconPrioritySet.Any(s => s == state))
            {
                return;
            }
            _trayIconPrioritySet.Remove(state);
        }
        /// <summary>
        /// List.Sort on a list of enum values orders them in place by their underlying numeric
        /// values.
        /// </summary>
        private void ReSort(ref List<TrayIconState> trayIconPrioritySet)
        {
            if (trayIconPrioritySet.Count > 0)
            {
                trayIconPrioritySet.Sort();
            }
        }

        /// <summary>
        /// Any non-minimized state shows the window, which brings it back after Hide. Changes to
        /// Maximized or Normal are then reported to the window detect module, except during
        /// MainWindowShow_Executed. Minimizing reports nothing.
        /// </summary>
        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
            {
                this.Show();
            }
            if (_isShowing)//Show
            {
                return;
            }
            if (WindowState == WindowState.Maximized)
            {
                CollectWindowMaximum();
            }
            else if (WindowState == WindowState.Normal)
            {
                CollectWindowNormal();
            }
        }

        /// <summary>
        /// When the detect module is available, records a maximize made through the main UI and
        /// writes the collected data to file. An async void method has no caller to observe
        /// failures, so every exception is caught and logged here.
        /// </summary>
        private async void CollectWindowMaximum()
        {
            try
            {
                var mod = DCSService.GetDetectModule<IWindowDetectModule>();
                if (mod != null)
                {
                    mod.MaximumViaMainUI();
                    await mod.TrySerializeAvroDataToFileAync();
                }
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(String.Format("[MainWindow] CollectWindowMaximum failed.\r\n{0}", ex));
            }
        }

        /// <summary>
        /// Works like CollectWindowMaximum, but records a return to normal size.
        /// </summary>
        private async void CollectWindowNormal()
        {
            try
            {
                var mod = DCSService.GetDetectModule<IWindowDetectModule>();
                if (mod != null)
                {
                    mod.NormalSizeViaMainUI();
                    await mod.TrySerializeAvroDataToFileAync();
                }
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(String.Format("[MainWindow] CollectWindowNormal failed.\r\n{0}", ex));
            }
        }

        /// <summary>
        /// A right click on the tray icon hides the tray window through the view model command.
        /// </summary>
        private void OnNotifyIconRightClick(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.MainWindowVM.HideSystemTrayWindowCommand.Execute(null);
        }
    }
}
