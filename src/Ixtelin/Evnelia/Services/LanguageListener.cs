using System;

namespace Ixtelin.Evnelia.Services
{
    /// <summary>
    /// Tells the parts that follow the language that it has changed.
    /// </summary>
    public class LanguageListener
    {
        private static readonly LanguageListener _default = new LanguageListener();

        public static LanguageListener Default
        {
            get { return _default; }
        }

        public event EventHandler LanguageChanged;

        public void NotifyOfLanguageChangedEvent()
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
