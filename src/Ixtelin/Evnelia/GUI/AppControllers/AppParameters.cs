/*
 * Stores one-time requests in the current user's registry and reads them back: a navigation target
 * as a string value under the Commons key, and a game to launch as ID and Name values under
 * GameService\Run\Game. The Load methods return null when a key is missing, so callers can tell
 * "no request" apart from "request with no fields set". The Delete methods remove whole subkeys,
 * so a reader can consume a request by loading and then deleting it, as AppController does.
 */
using System;
using Microsoft.Win32;

namespace Ixtelin.Evnelia.GUI.AppControllers
{
    /// <summary>
    /// One-time request from another launcher, stored under
    /// HKCU\SOFTWARE\Ixtelin\MelraZo\Parameters\Commons.
    /// </summary>
    public class AppParametersCommons
    {
        #region Properties

        /// <summary>
        /// Registry value name; the stored data is the enum member name as text.
        /// </summary>
        public const string NavigationModulePropertyName = "NavigationModule";
        private NavigationModules? _navigationModule;
        public NavigationModules? NavigationModule
        {
            get { return _navigationModule; }
            set { _navigationModule = value; }
        }
        #endregion

        public static AppParametersCommons Load()
        {
            AppParametersCommons result = new AppParametersCommons();
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ixtelin\MelraZo\Parameters\Commons"))
            {
                // A missing key means no request and yields null; an existing key with an empty or
                // absent value yields an object whose NavigationModule is null.
                if (reg == null)
                {
                    return null;
                }
                string s = reg.GetValue(NavigationModulePropertyName) as string;
                if (!string.IsNullOrEmpty(s))
                {
                    // Enum.Parse is case-sensitive here and also accepts numeric text: "Boost" and
                    // "4" both give Boost, while an unknown name throws ArgumentException out of
                    // Load.
                    result._navigationModule = (NavigationModules)Enum.Parse(typeof(NavigationModules), s);
                }
            }
            return result;
        }
        public static void DeleteValue(string propertyName)
        {
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ixtelin\MelraZo\Parameters\Commons", writable: true))
            {
                if (reg == null)
                {
                    return;
                }
                // This overload of RegistryKey.DeleteValue throws when the named value does not
                // exist.
                reg.DeleteValue(propertyName);
            }
        }
        public static void DeleteAllValue()
        {
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ixtelin\MelraZo\Parameters", writable: true))
            {
                if (reg == null)
                {
                    return;
                }
                // Removes the whole Commons key with all its values; a missing key is not an
                // error.
                reg.DeleteSubKeyTree("Commons", throwOnMissingSubKey: false);
            }
        }
        /// <summary>
        /// Cover to target
        /// </summary>
        public void Cover(AppParametersCommons target)
        {
            // Only set values overwrite: if this has no module, the target keeps its own, so
            // repeated requests merge and the newest set value wins.
            if (this._navigationModule != null)
            {
                target._navigationModule = this._navigationModule;
            }
        }
    }

    /// <summary>
    /// GameService module 
    /// </summary>
    public class AppParametersGameService
    {
        public const string RunGamePropertyName = "RunGame";

        #region Properties

        private RunGameParameter _runGame;
        public RunGameParameter RunGame
        {
            get { return _runGame; }
            set { _runGame = value; }
        }
        #endregion

        #region Methods


        public static AppParametersGameService Load()
        {
            AppParametersGameService result = new AppParametersGameService();
            // RunGame stays null when no game request is stored.
            result.RunGame = RunGameParameter.Load();
            return result;
        }
        #endregion
    }

    public class GameParameter
    {
        public const string IDPropertyName = "ID";
        private Guid _id;
        public Guid ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public const string NamePropertyName = "Name";
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static GameParameter Load(RegistryKey reg)
        {
            GameParameter para = new GameParameter();
            // Guid.Parse throws when the ID value is absent (null) or not a valid GUID, which
            // makes RunGameParameter.Load throw.
            para.ID = Guid.Parse(reg.GetValue(IDPropertyName) as string);
            // Name is null if the value is missing or is not a string.
            para.Name = reg.GetValue(NamePropertyName) as string;
            return para;
        }
        public static void Save(GameParameter parameter, RegistryKey reg)
        {
            // The GUID is written in its default hyphenated form, which Guid.Parse in Load reads
            // back.
            reg.SetValue(IDPropertyName, parameter.ID.ToString());
            // RegistryKey.SetValue throws ArgumentNullException when Name is null.
            reg.SetValue(NamePropertyName, parameter.Name);
        }

    }

    public class RunGameParameter
    {
        public const string GamePropertyName = "Game";
        private GameParameter _game;
        public GameParameter Game
        {
            get { return _game; }
            set { _game = value; }
        }

        #region Methods
        public static void Save(RunGameParameter parameter)
        {
            // CreateSubKey opens each level or creates it if absent, so Save works on a first run;
            // existing ID and Name values are overwritten.
            using (RegistryKey regApp = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Ixtelin"))
            {
                using (RegistryKey regAppName = regApp.CreateSubKey("MelraZo"))
                {
                    using (RegistryKey regAppParameter = regAppName.CreateSubKey("Parameters"))
                    {
                        using (RegistryKey regModule = regAppParameter.CreateSubKey("GameService"))
                        {
                            using (RegistryKey regModuleRun = regModule.CreateSubKey("Run"))
                            {
                                using (RegistryKey reg = regModuleRun.CreateSubKey(GamePropertyName))
                                {
                                    GameParameter.Save(parameter.Game, reg);
                                }
                            }
                        }
                    }
                }
            }
        }

        public static RunGameParameter Load()
        {
            RunGameParameter result = new RunGameParameter();
            // Opened read-only; each missing level returns null, and the using blocks dispose
            // every opened key on every path.
            using (RegistryKey regModule = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ixtelin\MelraZo\Parameters\GameService"))
            {
                if (regModule == null)
                {
                    return null;
                }
                using (RegistryKey regModuleRun = regModule.OpenSubKey("Run"))
                {
                    if (regModuleRun == null)
                    {
                        return null;
                    }
                    using (RegistryKey reg = regModuleRun.OpenSubKey(GamePropertyName))
                    {
                        if (reg == null)
                        {
                            return null;
                        }
                        else
                        {
                            result.Game = GameParameter.Load(reg);
                        }
                    }
                }
            }
            return result;
        }
        public static void Delete()
        {
            // Removes Run and everything under it but keeps the GameService key, so a later Load
            // finds no Run key and returns null.
            using (RegistryKey regParameters = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Ixtelin\MelraZo\Parameters\GameService", writable: true))
            {
                if (regParameters == null)
                {
                    return;
                }
                regParameters.DeleteSubKeyTree("Run", throwOnMissingSubKey: false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Member names are stored as text in the registry and parsed back by name, so renaming a
    /// member stops older stored names from loading. Default (0) has no case in
    /// AppController.NavigateToBase and navigates nowhere.
    /// </summary>
    public enum NavigationModules
    {
        Default = 0,
        /// <summary>
        /// My Games
        /// </summary>
        MyGames,
        /// <summary>
        /// Synch Save Game
        /// </summary>
        SyncSaveGames,
        /// <summary>
        /// Deals
        /// </summary>
        Deals,

        /// <summary>
        /// Boost
        /// </summary>
        Boost,
        /// <summary>
        /// Diagnose
        /// </summary>
        Diagnose,
        /// <summary>
        /// Tweak
        /// </summary>
        Tweak,
        /// <summary>
        /// Defrag
        /// </summary>
        Defrag,
        /// <summary>
        /// VR Test
        /// </summary>
        VR,
    }
}
