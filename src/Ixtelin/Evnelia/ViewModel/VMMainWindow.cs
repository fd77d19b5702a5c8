using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.Commons;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.WPF.Library;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Evnelia.ViewModel
{
    public class VMMainWindow : ViewModelBase
    {
        private static readonly Brush ModalMask = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));

        private object _activeVM;
        private bool _isShowBoostButton = true;
        private ImageSource _notifyIconImageSource = Singleton<TrayIconRepository>.Instance.NormalStateIcon;
        private Func<Window> _createSuspensionWindow;

        public VMMainWindow()
        {
            HideSystemTrayWindowCommand = new RelayCommand(_ => SystemTrayWindow?.Hide());
        }

        /// <summary>
        /// The page the main window shows.
        /// </summary>
        public object ActiveVM
        {
            get { return _activeVM; }
            set { Set(ref _activeVM, value); }
        }

        /// <summary>
        /// The panel over the main window's pages where modal view models show.
        /// </summary>
        public Panel ModalWindowsHost { get; set; }

        public Window SystemTrayWindow { get; set; }

        public bool IsShowBoostButton
        {
            get { return _isShowBoostButton; }
            set { Set(ref _isShowBoostButton, value); }
        }

        /// <summary>
        /// The tray icon's image; MainWindow sets the image of the tray state that wins.
        /// </summary>
        public ImageSource NotifyIconImageSource
        {
            get { return _notifyIconImageSource; }
            set { Set(ref _notifyIconImageSource, value); }
        }

        public ICommand HideSystemTrayWindowCommand { get; }

        public void SetCreateSuspensionWindow(Func<Window> createSuspensionWindow)
        {
            _createSuspensionWindow = createSuspensionWindow;
        }

        /// <summary>
        /// Makes the app ready: the main navigation shows, the game box is shared, the saved account
        /// signs in when AutoSignIn is set, and then the app counts as initialized.
        /// </summary>
        public async void StartApplication()
        {
            ActiveVM = new VMMainNavigation();
            DataRepository.Default["GameBoxVM"] = new VMGameBox();
            AppConfig appConfig = DataRepository.Default["AppConfig"] as AppConfig;
            if (appConfig != null && appConfig.AutoSignIn && !string.IsNullOrEmpty(appConfig.UserAccount))
            {
                await ServiceLocator.AccountService.SignInAsync(appConfig.UserAccount);
            }
            AppCoreService.Default.Status = AppCoreStatuses.AppInitialized;
        }

        /// <summary>
        /// Shows the view model, through its data template, over the main window's pages; one
        /// already shown is not shown twice. A mask keeps the pages below from being clicked.
        /// </summary>
        public void ShowModalWindow(object viewModel, bool isMaskVisible, object parameter)
        {
            if (ModalWindowsHost.Children.OfType<ContentControl>().Any(c => c.Content == viewModel))
            {
                return;
            }
            ModalWindowsHost.Children.Add(new ContentControl { Content = viewModel, Tag = parameter });
            if (isMaskVisible)
            {
                ModalWindowsHost.Background = ModalMask;
            }
        }

        public void CloseModalWindow(object viewModel)
        {
            foreach (ContentControl modal in ModalWindowsHost.Children.OfType<ContentControl>().Where(c => c.Content == viewModel).ToList())
            {
                ModalWindowsHost.Children.Remove(modal);
            }
            if (ModalWindowsHost.Children.Count == 0)
            {
                ModalWindowsHost.Background = null;
            }
        }

        public override void Cleanup()
        {
            SystemTrayWindow?.Close();
            base.Cleanup();
        }
    }
}
