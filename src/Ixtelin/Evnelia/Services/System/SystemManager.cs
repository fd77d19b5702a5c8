using System;

namespace Ixtelin.Evnelia.Services.System
{
    public class SystemManager
    {
        private static readonly SystemManager _instance = new SystemManager();

        public static SystemManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The main window's native handle, known from its SourceInitialized on.
        /// </summary>
        public IntPtr MainWindowHandle { get; private set; }

        public void Initlize(IntPtr mainWindowHandle)
        {
            MainWindowHandle = mainWindowHandle;
        }
    }
}
