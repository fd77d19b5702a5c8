/*
 * Picks up one-time requests that another process leaves in the current user's registry (a
 * navigation target and a game to launch) and carries them out once the app core reports that it
 * is initialized. ExecuteCommandFromRegistry reads both requests, deletes them from the registry
 * right after reading, and keeps them in fields. If the core is not yet initialized it stops
 * there, and the status message handler calls it again later to run what is pending. Navigation
 * and game launch are marshalled to the UI dispatcher, and each pending request is cleared after
 * one attempt, whether it worked or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.Evnelia.Model.System;
using Ixtelin.Evnelia.Services;
using Ixtelin.Evnelia.Services.Commons;
using Ixtelin.Evnelia.Services.System;
using Ixtelin.Evnelia.ViewModel;
using Ixtelin.Evnelia.ViewModel.Games;
using Ixtelin.Evnelia.ViewModel.Utilities;
using Ixtelin.WPF.Library.MVVM;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Ixtelin.WPF.Library.MVVM.Threading;

namespace Ixtelin.Evnelia.GUI.AppControllers
{
    /// <summary>
    /// Controllers for application 
    /// </summary>
    public class AppController
    {
        #region Instances

        /// <summary>
        /// Created during type initialization, no later than the first use of Default, so its
        /// constructor has subscribed to core status messages by the time Default is read.
        /// </summary>
        private static AppController _default = new AppController();

        /// <summary>
        /// Navigation request read from the registry but not yet carried out; it persists between
        /// calls until the core is initialized.
        /// </summary>
        private AppParametersCommons _appParametersCommons;

        /// <summary>
        /// Game launch request waiting for the same condition; a newer request replaces it.
        /// </summary>
        private RunGameParameter _runGameParameter;
        #endregion

        #region Properties
        public static AppController Default
        {
            get { return _default; }
        }
        #endregion

        public AppController()
        {
            // Subscribes with the token "AppCore_StatusChangedMessage", so only status messages
            // sent with that token reach the handler; each new instance adds its own subscription.
            Messenger.Default.Register<NotificationMessage<AppCoreStatuses>>(this, "AppCore_StatusChangedMessage", Messenger_AppCoreStatusChanged);
        }


        public void ExecuteCommandFromRegistry()
        {
            // early load
            #region Load command

            // common
            AppParametersCommons appCommParam = null;
            try
            {
                // Load returns null when the key is absent, and the key is deleted right after
                // reading so a request is acted on once. If Load throws, the delete is skipped and
                // the key stays in the registry.
                appCommParam = AppParametersCommons.Load();
                AppParametersCommons.DeleteAllValue();
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(string.Format("[AppController] AppParametersCommons.Load failed.\r\n{0}", ex), isError: true);
            }
            if (appCommParam != null)
            {
                // The first request is kept as is; a later one is merged into the pending object
                // by Cover, which copies only values that are set. For example, pending MyGames
                // plus a new Deals gives Deals, while a new request with no module leaves MyGames.
                if (_appParametersCommons == null)
                {
                    _appParametersCommons = appCommParam;
                }
                else
                {
                    appCommParam.Cover(_appParametersCommons);
                }
            }

            // run game
            RunGameParameter runParam = null;
            try
            {
                // Same read-then-delete pattern for the game request; if Load throws (for instance
                // on an ID that is not a GUID), Delete is not reached.
                runParam = RunGameParameter.Load();
                RunGameParameter.Delete();
            }
            catch (Exception ex)
            {
                UtilityHelper.PrintLog(string.Format("[AppController] RunGameParameter.Load failed.\r\n{0}", ex), isError: true);
            }
            if (runParam != null)
            {
                // A newer game request replaces the pending one as a whole, unlike the merge
                // above.
                _runGameParameter = runParam;
            }

            #endregion

            // Before initialization the requests stay in the fields;
            // Messenger_AppCoreStatusChangedBase calls this method again when AppInitialized
            // arrives.
            if (AppCoreService.Default.Status != AppCoreStatuses.AppInitialized)
            {
                return;
            }


            #region Execute
            // common
            if (_appParametersCommons != null)
            {
                if (_appParametersCommons.NavigationModule != null)
                {
                    try
                    {
                        // NavigateTo blocks on the UI dispatcher; exceptions raised before
                        // NavigateToBase's first await are logged here.
                        NavigateTo(_appParametersCommons.NavigationModule.Value);
                    }
                    catch (Exception ex)
                    {
                        UtilityHelper.PrintLog(string.Format("[AppController] NavigateTo failed.\r\n{0}", ex), isError: true);
                    }
                    // Cleared even after a failure, so the same navigation is not retried on the
                    // next call.
                    _appParametersCommons.NavigationModule = null;
                }
            }

            // run game
            if (_runGameParameter != null)
            {
                try
                {
                    var dp = DispatcherHelper.UIDispatcher;
                    // Runs directly when already on the UI thread; otherwise Invoke blocks this
                    // thread (a thread-pool thread when called from the status handler) until
                    // RunGame finishes.
                    if (dp.CheckAccess())
                    {
                        RunGame(_runGameParameter);
                    }
                    else
                    {
                        dp.Invoke(new Action<RunGameParameter>(RunGame), _runGameParameter);
                    }
                }
                catch (Exception ex)
                {
                    UtilityHelper.PrintLog(string.Format("[AppController] RunGame failed.\r\n{0}", ex), isError: true);
                }
                // Cleared after one attempt, whatever the outcome.
                _runGameParameter = null;
            }


            #endregion
        }

        /// <summary>
        /// Hands the work to the thread pool, so the registry reads and deletes in
        /// ExecuteCommandFromRegistry do not run on the thread that sent the message; this handler
        /// returns at once.
        /// </summary>
        private void Messenger_AppCoreStatusChanged(NotificationMessage<AppCoreStatuses> msg)
        {
            // Use Task.Run, because reading/deleting registry
            Task.Run(() =>
            {
                Messenger_AppCoreStatusChangedBase(msg);
            });
        }
        private void Messenger_AppCoreStatusChangedBase(NotificationMessage<AppCoreStatuses> msg)
        {
            // Other statuses are ignored; only the move to AppInitialized flushes requests queued
            // before it.
            if (msg.Content == AppCoreStatuses.AppInitialized)
            {
                // Execute remain commands
                ExecuteCommandFromRegistry();
            }
        }

        private void RunGame(RunGameParameter parameter)
        {
            #region Parameter check

            GameParameter gameParas = parameter.Game;

            // Get GameBox
            VMGameBox gameBox = DataRepository.Default["GameBoxVM"] as VMGameBox;
            // The view model is looked up by the key "GameBoxVM"; if it is not registered or has
            // another type, the request is logged and dropped.
            if (gameBox == null)
            {
                UtilityHelper.PrintLog(string.Format("[AppController] [RunGame] GameBox not initialized"), isError: true);
                return;
            }
            List<Game> games = gameBox.GetGames();

            // Try found game
            Game gameFound = games.FirstOrDefault(p => p.Group != GameGroupType.DLC && p.GUID == gameParas.ID);
            // DLC entries are never matched. The GUID is tried first, and only if no game has that
            // GUID is the stored name compared with OriginName, using ordinal, case-sensitive
            // string equality.
            if (gameFound == null)
            {
                gameFound = games.FirstOrDefault(p => p.Group != GameGroupType.DLC && p.OriginName == gameParas.Name);
            }
            #endregion

            if (gameFound != null)
            {
                // Selection is set before the CanExecute check, so the game becomes selected even
                // when launching is not allowed.
                gameBox.CurrentSelectedGame = gameFound;
                // When the command refuses, nothing is logged, and the caller still clears the
                // request.
                if (gameBox.LaunchGameCommand.CanExecute(gameFound))
                {
                    gameBox.LaunchGameCommand.Execute(gameFound);
                }
            }
            else
            {
                UtilityHelper.PrintLog(string.Format("[AppController] [RunGame] game not found, id:{0}, name:{1}", parameter.Game.ID, parameter.Game.Name), isError: true);
            }
        }

        /// <summary>
        /// Callable from any thread: on the UI thread it navigates directly, otherwise it marshals
        /// synchronously with Invoke.
        /// </summary>
        public void NavigateTo(NavigationModules module)
        {
            var dp = DispatcherHelper.UIDispatcher;
            if (dp.CheckAccess())
            {
                NavigateToBase(module);
            }
            else
            {
                dp.Invoke(new Action<NavigationModules>(NavigateToBase), module);
            }
        }
        /// <summary>
        /// Because this method is async void, a caller on another thread gets control back from
        /// Invoke once the first await is reached. The sub-page switch then runs later on the UI
        /// thread, and exceptions from that part do not reach the caller's try/catch.
        /// </summary>
        private async void NavigateToBase(NavigationModules module)
        {
            // Check app status
            if (AppCoreService.Default.Status != AppCoreStatuses.AppInitialized)
            {
                // A direct NavigateTo call before initialization does nothing and is not queued
                // for later.
                return;
            }

            // Every case below dereferences this, so the main window's active view model has to be
            // the main navigation view model.
            VMMainNavigation mainNavVM = ViewModelLocator.MainWindowVM.ActiveVM as VMMainNavigation;

            switch (module)
            {
                // Each two-level case first switches the top-level page only if needed, then
                // selects the sub-page on that page's navigation view model; a step is skipped
                // when its page is already current.
                case NavigationModules.MyGames:
                    {
                        if(mainNavVM.CurrentPageID != MainNavigationType.Games)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Games);
                        }

                        // Yields for at least a millisecond, so the dispatcher can process the
                        // top-level page change before the sub-navigation view model is read.
                        await Task.Delay(1);

                        VMGamesNavigation gamesNavigationVM = mainNavVM.GamesNavigationVM;
                        if (gamesNavigationVM.CurrentPageID != GamesNavigationType.GameList)
                        {
                            gamesNavigationVM.NavigateTo(GamesNavigationType.GameList);
                        }
                    }
                    break;
                case NavigationModules.SyncSaveGames:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Games)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Games);
                        }

                        await Task.Delay(1);

                        VMGamesNavigation gamesNavigationVM = mainNavVM.GamesNavigationVM;
                        if (gamesNavigationVM.CurrentPageID != GamesNavigationType.SyncSaveGames)
                        {
                            gamesNavigationVM.NavigateTo(GamesNavigationType.SyncSaveGames);
                        }
                    } 
                    break;
                // Deals and VR have only a top-level page, so there is no delay and no second
                // step.
                case NavigationModules.Deals:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Deals)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Deals);
                        }
                    } 
                    break;
                case NavigationModules.Boost:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Utilities);
                        }

                        await Task.Delay(1);

                        VMUtilitiesNavigation utilitiesNavVM = mainNavVM.UtilitiesNavigationVM;
                        if (utilitiesNavVM.CurrentPageID != UtilitiesNavigationType.Boost)
                        {
                            utilitiesNavVM.NavigateTo(UtilitiesNavigationType.Boost);
                        }
                    }
                    break;
                case NavigationModules.Diagnose:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Utilities);
                        }

                        await Task.Delay(1);

                        VMUtilitiesNavigation utilitiesNavVM = mainNavVM.UtilitiesNavigationVM;
                        if (utilitiesNavVM.CurrentPageID != UtilitiesNavigationType.Diagnose)
                        {
                            utilitiesNavVM.NavigateTo(UtilitiesNavigationType.Diagnose);
                        }
                    }
                    break;
                case NavigationModules.Tweak:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Utilities);
                        }

                        await Task.Delay(1);

                        VMUtilitiesNavigation utilitiesNavVM = mainNavVM.UtilitiesNavigationVM;
                        if (utilitiesNavVM.CurrentPageID != UtilitiesNavigationType.Tweak)
                        {
                            utilitiesNavVM.NavigateTo(UtilitiesNavigationType.Tweak);
                        }
                    }
                    break;
                case NavigationModules.Defrag:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Utilities);
                        }

                        await Task.Delay(1);

                        VMUtilitiesNavigation utilitiesNavVM = mainNavVM.UtilitiesNavigationVM;
                        if (utilitiesNavVM.CurrentPageID != UtilitiesNavigationType.Defrag)
                        {
                            utilitiesNavVM.NavigateTo(UtilitiesNavigationType.Defrag);
                        }
                    }
                    break;
                // VR maps to the Comet top-level page.
                case NavigationModules.VR:
                    {
                        if (mainNavVM.CurrentPageID != MainNavigationType.Comet)
                        {
                            mainNavVM.NavigateTo(MainNavigationType.Comet);
                        }
                    }
                    break;
                // Default and any value without a case leave navigation unchanged.
                default:
                    break;
            }
        }



    }
}
