using NativeDllVerification;
using Microsoft.Win32;
using Ixtelin.Context.Service;
using Ixtelin.Emily.Common;
using Ixtelin.GameStore;
using Ixtelin.Evnelia.Api;
using Ixtelin.Evnelia.GUI.AppControllers;
using Ixtelin.Evnelia.GUI.Properties;
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.Evnelia.Model.Games;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.BigData;
using Ixtelin.Evnelia.Services.Core;
using Ixtelin.Evnelia.Services.Interop;
using Ixtelin.Evnelia.Services.SSO;
using Ixtelin.Evnelia.Services.System;
using Ixtelin.Evnelia.Services.VR;
using Ixtelin.Evnelia.Services.WindowsSystem;
using Ixtelin.Evnelia.Toolkit.Controls;
using Ixtelin.Evnelia.ViewModel;
using Ixtelin.Evnelia.ViewModel.Commons;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.Storage;
using Ixtelin.WPF.Library;
using Ixtelin.WPF.Library.Logging;
using Ixtelin.WPF.Library.MVVM;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Ixtelin.WPF.Library.MVVM.Threading;
using MelraZo.Helper;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Ixtelin.Evnelia.GUI
{
	public class App : Application, ISettings, IApp
	{
		public bool UserExit
		{
			get
			{
				return this._userExit;
			}
		}

		public LanguageType CurrentLanguageType
		{
			get
			{
				return this._languageType ?? CultureInfo.InstalledUICulture.ToLanguage();
			}
		}

		protected override async void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			this.InitializeComponent();
			if (!this.CheckCoreConfigFile())
			{
				return;
			}
			try
			{
				BootstrapperService.Install();
				BootstrapperService.RunNone();
				App.RefreshUrlRegistry();
			}
			catch
			{
			}
			try
			{
				string assemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
				MelraZo.GoogleAnalytics.CortexGAHitsTracker.Instance.Initialize(assemblyVersion, 20);
			}
			catch
			{
			}
			foreach (string arg in e.Args)
			{
				if (arg.Trim() == "StartWithWindows")
				{
					this._isStartWithWindows = true;
					DataRepository.Default["KeepInSystemTray"] = true;
					break;
				}
			}
			this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
			this.RegisterMessage();
			this.ConfigureLog();
			await this.InitBasicResources();
		}

		protected override void OnSessionEnding(SessionEndingCancelEventArgs e)
		{
			base.OnSessionEnding(e);
			string path = ConstantResource.ConfigDirectory + "\\temp.ini";
			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
			catch
			{
			}
			e.Cancel = false;
		}

		public async void ShutdownApp()
		{
			try
			{
				this._userExit = true;
				if (ServiceLocator.GameBoostService.CheckIsBoosted())
				{
					await App.StartRestoreAsync();
				}
				WindowState lastWindowState = Application.Current.MainWindow.WindowState;
				DispatcherHelper.Invoke(delegate()
				{
					Application.Current.MainWindow.Hide();
					(Application.Current.MainWindow as MainWindow).appNotifyIcon.Visible = false;
				});
				AppConfig config = DataRepository.Default["AppConfig"] as AppConfig;
				if (config != null)
				{
					await ConfigService.SaveAppConfigAsync(config);
				}
				IxtelinUser currentUser = Ixtelin.Emily.Common.Singleton<MainStorage>.Instance.CurrentUser;
				if (currentUser == null)
				{
					await DCSService.Stop();
					await FPSService.Instance.CleanupAsync();
				}
				else
				{
					IxtelinCloudService.Default.CancelSync();
					await RzSDKController.ShutdownIxtelinSDKAsync();
					await DCSService.Stop();
					object currentUserProfile = DataRepository.Default["UserProfile"];
					if (currentUserProfile != null)
					{
						await ConfigService.SaveUserProfileAsync(currentUserProfile);
					}
					UserConfig userConfig = DataRepository.Default["UserConfig"] as UserConfig;
					if (userConfig != null)
					{
						if (lastWindowState == WindowState.Normal || lastWindowState == WindowState.Maximized)
						{
							userConfig.LastWindowState = lastWindowState;
						}
						userConfig.FPSConfig = FPSConfigManager.GetAllConfig();
						await ConfigService.SaveUserConfigAsync(userConfig);
					}
					await FPSService.Instance.CleanupAsync();
					IAccountService accountService = ServiceLocator.AccountService;
					await accountService.LogoutAsync();
					await RzSDKController.ShutdownIxtelinSDKAsync();
					this.SendExitDataToGoogleAnalytics();
					await Task.Delay(1000);
				}
			}
			catch (Exception e)
			{
				try
				{
					if (e.InnerException == null)
					{
						Ixtelin.WPF.Library.Singleton<Log4netLogger>.Instance.LogError(e.ToString());
					}
					else
					{
						Ixtelin.WPF.Library.Singleton<Log4netLogger>.Instance.LogError(e.InnerException.ToString());
					}
				}
				catch
				{
				}
			}
			finally
			{
				try
				{
					foreach (Process process in Process.GetProcessesByName("ProcessCapturer"))
					{
						process.Kill();
					}
				}
				catch
				{
				}
				try
				{
					Chromium.ShutdownCef();
				}
				catch
				{
				}
				try
				{
					Process.GetCurrentProcess().Kill();
				}
				catch
				{
				}
			}
		}

		public static void RefreshUrlRegistry()
		{
			using (RegistryKey root = Registry.ClassesRoot.CreateSubKey("melrazo"))
			{
				root.SetValue(string.Empty, "URL:melrazo protocol");
				root.SetValue("URL Protocol", string.Empty);
				string binPath = Assembly.GetEntryAssembly().Location;
				using (RegistryKey defaultIconKey = root.CreateSubKey("DefaultIcon"))
				{
					defaultIconKey.SetValue(string.Empty, string.Format("{0},1", binPath));
				}
				using (RegistryKey shellKey = root.CreateSubKey("Shell"))
				{
					using (RegistryKey openKey = shellKey.CreateSubKey("Open"))
					{
						using (RegistryKey commandKey = openKey.CreateSubKey("Command"))
						{
							commandKey.SetValue(string.Empty, string.Format("\"{0}\" \"%1\"", binPath));
						}
					}
				}
			}
		}

		private static async Task StartRestoreAsync()
		{
			VMGameBox vm = DataRepository.Default["GameBoxVM"] as VMGameBox;
			vm.BoostOrRestoreState = BoostOrRestoreState.Restore;
			VMBoostRestoreProgressTip progressVM = ViewModelLocator.BoostAndRestoreProgressVM;
			progressVM.IsAnimationEnabled = false;
			progressVM.BoostStatus = new BoostStatus
			{
				Status = BoostStatuses.Restoring,
				MainProgress = 100,
				FreeRAMProgress = 100,
				SuspendProcessesProgress = 100
			};
			progressVM.IsAnimationEnabled = true;
			ViewModelLocator.MainWindowVM.ShowModalWindow(ViewModelLocator.BoostAndRestoreProgressVM, false, null);
			DispatcherHelper.Invoke(delegate()
			{
				AppCommands.Show.Execute(null, Application.Current.MainWindow);
			});
			Messenger.Default.Send<GameBoostAndRestoreNotifyMessage>(new GameBoostAndRestoreNotifyMessage(BoostOrRestoreState.Restore, true));
			IGameBoostService gameBoostService = ServiceLocator.GameBoostService;
			gameBoostService.BoostProgressChanged += delegate(object s, BoostProgressChangedEventArgs e)
			{
				DispatcherHelper.UIDispatcher.BeginInvoke(new Action<BoostProgressChangedEventArgs>(delegate(BoostProgressChangedEventArgs args)
				{
					BoostStatus boostStatus = ViewModelLocator.BoostAndRestoreProgressVM.BoostStatus;
					boostStatus.Status = BoostStatuses.Restoring;
					boostStatus.MainProgress = 100 - args.MainProgress;
					boostStatus.FreeRAMProgress = ((args.TotalSuspendedProcessesCount == 0) ? 0 : (100 - args.FreeRAMProgress));
					boostStatus.SuspendProcessesProgress = ((args.TotalSuspendedProcessesCount == 0) ? 0 : (100 - args.SuspendProcessesProgress));
					boostStatus.FreedRAM = args.FreedRAM;
					boostStatus.SuspendedProcessesCount = args.SuspendedProcessesCount;
				}), e);
			};
			await gameBoostService.RestoreAsync();
			await Task.Delay(800);
			Messenger.Default.Send<GameBoostAndRestoreNotifyMessage>(new GameBoostAndRestoreNotifyMessage(BoostOrRestoreState.Done, true));
		}

		private async Task InitBasicResources()
		{
			AppConfig appConfig;
			if (!File.Exists(ConstantResource.AppConfigFilePath))
			{
				appConfig = new AppConfig();
				await ConfigService.SaveAppConfigAsync(appConfig);
			}
			else
			{
				appConfig = await ConfigService.ReadAppConfigAsync();
			}
			DataRepository.Default["AppConfig"] = appConfig;
			UserConfig userConfig = null;
			ConstantResource.CurrentUserAccount = appConfig.UserAccount;
			if (appConfig.AutoSignIn && !string.IsNullOrEmpty(appConfig.UserAccount))
			{
				userConfig = await ConfigService.ReadUserConfigAsync();
				DataRepository.Default["UserConfig"] = userConfig;
				this.UpdateCulture(userConfig.Language);
			}
			else
			{
				appConfig.AutoSignIn = false;
				this.UpdateCulture(CultureInfo.InstalledUICulture.ToLanguage());
			}
			if (UtilityHelper.IsStartWithWindow() != appConfig.StartWithWindows)
			{
				UtilityHelper.StartWithWindows(appConfig.StartWithWindows);
			}
			Ixtelin.Emily.Common.Singleton<MainStorage>.Instance.LoginComplete += this.Instance_LoginComplete;
			bool isAutoStart = this._isStartWithWindows && appConfig.MinimizeToSystemTray;
			MainWindow mainWindow = new MainWindow
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen,
				ShowActivated = true
			};
			Application.Current.MainWindow = mainWindow;
			mainWindow.Show();
			if (userConfig != null && userConfig.LastWindowState == WindowState.Maximized)
			{
				mainWindow.WindowState = WindowState.Maximized;
			}
			if (isAutoStart)
			{
				mainWindow.WindowState = WindowState.Minimized;
				mainWindow.Hide();
			}
			AppController.Default.ExecuteCommandFromRegistry();
			this.SendStartDataToGoogleAnalytics(this._isStartWithWindows);
		}

		private async void SendStartDataToGoogleAnalytics(bool isAutoStart)
		{
			try
			{
				if (isAutoStart)
				{
					await MelraZo.GoogleAnalytics.CortexGAHitsTracker.Instance.SendStartCortexWithAutoBootHitAsync();
				}
				else
				{
					await MelraZo.GoogleAnalytics.CortexGAHitsTracker.Instance.SendStartCortexWithManualHitAsync();
				}
			}
			catch
			{
			}
		}

		private async void SendExitDataToGoogleAnalytics()
		{
			try
			{
				await MelraZo.GoogleAnalytics.CortexGAHitsTracker.Instance.SendExitCortexWithManualHitAsync();
			}
			catch
			{
			}
		}

		private void Instance_LoginComplete(IxtelinUser currentUser)
		{
			this.PutLanguageType();
			this.UserConnected_VR();
		}

		private async void UserConnected_VR()
		{
			try
			{
				VRService service = VRService.Default;
				if (service.RemoteStatus == VRServiceStatuses.Uninitialized)
				{
					await service.RemoteInitAsync();
				}
				else if (!service.IsUncompletedTaskChecked)
				{
					service.CheckInstallationAndUpdating();
				}
			}
			catch (Exception ex)
			{
				UtilityHelper.PrintLog(string.Format("[UserConnected_VR] failed.\r\n{0}", ex), null, true);
			}
		}

		private async void PutLanguageType()
		{
			try
			{
				LanguageType languageType = ((IApp)Application.Current).CurrentLanguageType;
				string language = (languageType == LanguageType.zh_CHT) ? "zh_CHT" : languageType.ToString();
				GameStoreClientEx gameStore = new GameStoreClientEx(ServiceLocator.AccountService);
				await gameStore.SetUserLastLanguage(language);
			}
			catch (Exception ex)
			{
				UtilityHelper.PrintLog(string.Format("[PutLanguageType] failed.\r\n{0}", ex), null, false);
			}
		}

		private void UpdateCulture(LanguageType languageType)
		{
			if (this._languageType != null && languageType == this._languageType.Value)
			{
				return;
			}
			if (Application.Current.Resources.MergedDictionaries.Count > 15)
			{
				ResourceDictionary dic = Application.Current.Resources.MergedDictionaries.Last();
				Application.Current.Resources.MergedDictionaries.Remove(dic);
			}
			Uri contentLocation;
			if (languageType == LanguageType.zh_CHT)
			{
				contentLocation = new Uri(".\\Resources\\Langs\\LangResource.zh_CHT.xaml", UriKind.Relative);
			}
			else
			{
				contentLocation = new Uri(string.Format(".\\Resources\\Langs\\LangResource.{0}.xaml", languageType.ToString()), UriKind.Relative);
			}
			ResourceDictionary resourceDictionary = Application.LoadComponent(contentLocation) as ResourceDictionary;
			Application.Current.Resources.MergedDictionaries.Add(resourceDictionary);
			this._languageType = languageType;
			IxtelinUpdaterLocalizationService.UpdateLocalizationRegistryKey(languageType);
			try
			{
				CultureInfo currentCulture = CLocalization.getInstance().getCulture();
				CultureInfo.DefaultThreadCurrentCulture = currentCulture;
				CultureInfo.DefaultThreadCurrentUICulture = currentCulture;
				CultureInfo.InstalledUICulture.ClearCachedData();
			}
			catch
			{
			}
			TextManager.Default.RaiseRefresh();
			LanguageListener.Default.NotifyOfLanguageChangedEvent();
		}

		private void RegisterMessage()
		{
			this.RegisterConfigChangedMessage();
			this.RegisterLanguageMessage();
			this.RegisterNativeDllCrashMessage();
		}

		public void RegisterConfigChangedMessage()
		{
			Messenger.Default.Register<NotificationMessage<LanguageType>>(this, delegate(NotificationMessage<LanguageType> msg)
			{
				this.UpdateCulture(msg.Content);
				this._languageType = msg.Content;
			});
		}

		private void RegisterLanguageMessage()
		{
			Messenger.Default.Register<object>(this, "GameStoreClientExExchangeRateChanged", delegate(object msg)
			{
				this.GameStoreCurrencyChanged(msg);
			});
		}

		private void GameStoreCurrencyChanged(object msg)
		{
			List<RegionInfo> regionInfos = GameStoreClientEx.GetAllRegionInfos();
			List<string> sources = new List<string>();
			foreach (RegionInfo region in regionInfos)
			{
				string currencySymbol = UtilityHelper.GetGameStoreCurrencySymbol(region);
				if (!sources.Contains(currencySymbol))
				{
					sources.Add(currencySymbol);
				}
			}
			RegionInfo info = GameStoreClientEx.GetCurrentCurrencyInfo();
			string targetSymbol = UtilityHelper.GetGameStoreCurrencySymbol(info);
			foreach (string key in new string[]
			{
				"Ixtelin.GameStore.Models.GameSorts.Save",
				"GameStore_WithCoupon_upper"
			})
			{
				string value = UtilityHelper.GetStringResources(key);
				if (!string.IsNullOrEmpty(value))
				{
					foreach (string source in sources)
					{
						value = value.Replace(source, targetSymbol);
					}
				}
				Application.Current.Resources[key] = value;
			}
		}

		private void RegisterNativeDllCrashMessage()
		{
			Messenger.Default.Register<NotificationMessage<NativeDllCrashMessage>>(this, this.HandleNativeDllCrash);
		}

		private void HandleNativeDllCrash(NotificationMessage<NativeDllCrashMessage> msg)
		{
			Exception ex = new Exception("Native dll is crashed. Log file path: " + msg.Content.MinidumpFilePath);
			this.InitExceptionHandleWindow(ex, msg.Content.MinidumpFilePath);
		}

		public void ConfigureLog()
		{
			string exeDirectory = AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;
			string filePath = Path.Combine(exeDirectory, "log4net.config");
			Ixtelin.WPF.Library.Singleton<Log4netLogger>.Instance.Configure(filePath);
			Ixtelin.WPF.Library.Singleton<Log4netLogger>.Instance.CreateLogger("EvneliaLoggerError");
		}

		private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			e.Handled = true;
			if (this.IsDiskFull(e.Exception))
			{
				MessageBox.Show("the disk is already full");
				Application.Current.Shutdown();
				return;
			}
			if (!this.IsQTPError(e.Exception))
			{
				this.InitExceptionHandleWindow(e.Exception, null);
			}
		}

		private bool IsDiskFull(Exception exception)
		{
			return exception != null && (exception is IOException && exception.Message != null && exception.Message.Contains("There is not enough space on the disk"));
		}

		private bool IsQTPError(string err)
		{
			return err != null && (err.ToLower().Contains("qtp") || err.ToLower().Contains("automation"));
		}

		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Exception ex = e.ExceptionObject as Exception;
			if (this.IsQTPError(ex))
			{
				return;
			}
			if (this.IsDiskFull(ex))
			{
				MessageBox.Show("the disk is already full");
				Application.Current.Shutdown();
				return;
			}
			this.InitExceptionHandleWindow(ex, null);
			if (e.IsTerminating)
			{
				this.ShutdownApp();
			}
		}

		private bool IsQTPError(Exception ex)
		{
			return (ex != null && (this.IsQTPError(ex.Message) || this.IsQTPError(ex.StackTrace))) || (ex.InnerException != null && this.IsQTPError(ex.InnerException.StackTrace));
		}

		private void InitExceptionHandleWindow(Exception exception, string logPath)
		{
			if (Interlocked.Exchange(ref this._isHandingExceptionFlag, 1) == 1)
			{
				return;
			}
			this.Dispatcher.Invoke(delegate()
			{
				this._exceptionHandleWindow = new ExceptionHandleWindow();
				VMExceptionHandle viewModel = ViewModelLocator.ExceptionHandleVM;
				viewModel.WindowUI = this._exceptionHandleWindow;
				if (!string.IsNullOrEmpty(logPath))
				{
					viewModel.SupplementalFiles.Add(logPath);
				}
				this._exceptionHandleWindow.Owner = this.MainWindow;
				this._exceptionHandleWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
				this._exceptionHandleWindow.DataContext = viewModel;
				viewModel.AppException = exception;
				this._exceptionHandleWindow.ShowDialog();
				this._exceptionHandleWindow = null;
				Interlocked.Exchange(ref this._isHandingExceptionFlag, 0);
				this.ShutdownApp();
			});
		}

		private bool CheckCoreConfigFile()
		{
			string message = UtilityHelper.GetStringResources("LoseCoreConfigFileTip");
			string caption = UtilityHelper.GetStringResources("InformationTitle");
			if (Directory.Exists(ConstantResource.ConfigDirectory))
			{
				List<string> missingNames = new List<string>
				{
					"DocumentApps.xml",
					"ProcessBlackList.txt",
					"ProcessWhiteList.txt",
					"ProcessFilterList.txt",
					"Service.ini",
					"ServiceWhiteList.txt",
					"SystemTweaks.db",
					"GameSavesDatabase.xml"
				};
				DirectoryInfo di = new DirectoryInfo(ConstantResource.ConfigDirectory);
				IEnumerable<FileInfo> files = di.EnumerateFiles("*", SearchOption.TopDirectoryOnly);
				foreach (FileInfo fi in files)
				{
					if (missingNames.Contains(fi.Name))
					{
						missingNames.Remove(fi.Name);
					}
				}
				di = new DirectoryInfo(ConstantResource.ConfigDirectory + "\\opt");
				files = di.Exists ? di.EnumerateFiles("*", SearchOption.TopDirectoryOnly) : Enumerable.Empty<FileInfo>();
				foreach (FileInfo fi in files)
				{
					if (missingNames.Contains(fi.Name))
					{
						missingNames.Remove(fi.Name);
					}
				}
				if (missingNames.Count != 0)
				{
					MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
					Application.Current.Shutdown();
					return false;
				}
			}
			else
			{
				MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
				Application.Current.Shutdown();
				return false;
			}
			return true;
		}

		public object this[string propertyName]
		{
			get
			{
				return Settings.Default[propertyName];
			}
			set
			{
				Settings.Default[propertyName] = value;
			}
		}

		public void Save()
		{
			Settings.Default.Save();
		}

		public void ForceLatestIEVersionStandardMode()
		{
			uint ie = UtilityHelper.GetCurrentIEMajorVersion();
			if (ie != 9U)
			{
				if (ie != 10U)
				{
					if (ie != 11U)
					{
						return;
					}
					this.SetBrowerEmulation(11001);
				}
				else
				{
					this.SetBrowerEmulation(10001);
				}
			}
			else
			{
				this.SetBrowerEmulation(9999);
			}
		}

		private void SetBrowerEmulation(object ieVersion)
		{
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\FEATURE_BROWSER_EMULATION", true))
				{
					if (registryKey != null)
					{
						registryKey.SetValue(string.Format("{0}.exe", Assembly.GetEntryAssembly().GetName().Name), ieVersion);
					}
				}
			}
			catch
			{
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			Uri resourceLocater = new Uri("/MelraZo;component/app.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}

		[STAThread]
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public static void Main()
		{
			App app = new App();
			app.InitializeComponent();
			app.Run();
		}

		public App()
		{
			DispatcherHelper.Initialize();
			ThemeProxy.Disable();
		}

		private LanguageType? _languageType;

		private ExceptionHandleWindow _exceptionHandleWindow;

		private int _isHandingExceptionFlag;

		private bool _isStartWithWindows;

		private bool _userExit;

		private bool _contentLoaded;
	}
}
