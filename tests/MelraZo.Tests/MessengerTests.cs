/*
 * Checks that Messenger delivers by token. Recipients registered with a token get only messages
 * sent with that same token, untokened recipients get only untokened sends, and Unregister removes
 * a recipient.
 */
using System.Collections.Generic;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Xunit;

namespace MelraZo.Tests
{
    public class MessengerTests
    {
        [Fact]
        public void TokenMessageReachesOnlyRecipientsOfThatToken()
        {
            var messenger = new Messenger();
            var received = new List<string>();
            object withToken = new object(), otherToken = new object(), noToken = new object();
            messenger.Register<NotificationMessage<int>>(withToken, "AppCore_StatusChangedMessage", m => received.Add("token" + m.Content));
            messenger.Register<NotificationMessage<int>>(otherToken, "Other", m => received.Add("other" + m.Content));
            messenger.Register<NotificationMessage<int>>(noToken, m => received.Add("none" + m.Content));

            messenger.Send(new NotificationMessage<int>(1), "AppCore_StatusChangedMessage");
            messenger.Send(new NotificationMessage<int>(2));
            messenger.Unregister(withToken);
            messenger.Send(new NotificationMessage<int>(3), "AppCore_StatusChangedMessage");

            // Trace: 1, sent with the token, reaches withToken only; 2, sent without a token,
            // reaches noToken only; 3 reaches nobody once withToken is unregistered.
            Assert.Equal(new[] { "token1", "none2" }, received);
        }
    }
}
