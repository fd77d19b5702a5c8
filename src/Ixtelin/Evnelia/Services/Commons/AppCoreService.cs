/*
 * Holds the app's startup status and broadcasts each change through the Messenger. Receivers
 * register for NotificationMessage<AppCoreStatuses> with StatusChangedMessageToken.
 */
using Ixtelin.Evnelia.Model.Core;
using Ixtelin.WPF.Library.MVVM.Messaging;

namespace Ixtelin.Evnelia.Services.Commons
{
    public class AppCoreService
    {
        public const string StatusChangedMessageToken = "AppCore_StatusChangedMessage";

        private static readonly AppCoreService _default = new AppCoreService();
        private AppCoreStatuses _status;

        public static AppCoreService Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Setting it sends NotificationMessage&lt;AppCoreStatuses&gt; with the token
        /// "AppCore_StatusChangedMessage".
        /// </summary>
        public AppCoreStatuses Status
        {
            get { return _status; }
            set
            {
                // The field is set before sending, so a receiver that reads Status sees the new
                // value; assigning the same value sends again.
                _status = value;
                Messenger.Default.Send(new NotificationMessage<AppCoreStatuses>(value), StatusChangedMessageToken);
            }
        }
    }
}
