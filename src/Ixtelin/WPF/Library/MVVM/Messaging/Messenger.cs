using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.WPF.Library.MVVM.Messaging
{
    /// <summary>
    /// Delivers a message to the recipients registered for its exact type. A message sent with a
    /// token reaches only the registrations made with an equal token, and one sent without a
    /// token only those made without one.
    /// </summary>
    public class Messenger
    {
        private class Registration
        {
            public object Recipient;
            public Type MessageType;
            public object Token;
            public Delegate Action;
        }

        private static readonly Messenger _default = new Messenger();
        private readonly List<Registration> _registrations = new List<Registration>();

        public static Messenger Default
        {
            get { return _default; }
        }

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            Register(recipient, null, action);
        }

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action)
        {
            lock (_registrations)
            {
                _registrations.Add(new Registration { Recipient = recipient, MessageType = typeof(TMessage), Token = token, Action = action });
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            Send(message, null);
        }

        public void Send<TMessage>(TMessage message, object token)
        {
            List<Registration> targets;
            lock (_registrations)
            {
                targets = _registrations.Where(r => r.MessageType == typeof(TMessage) && Equals(r.Token, token)).ToList();
            }
            foreach (Registration registration in targets)
            {
                ((Action<TMessage>)registration.Action)(message);
            }
        }

        public void Unregister(object recipient)
        {
            lock (_registrations)
            {
                _registrations.RemoveAll(r => r.Recipient == recipient);
            }
        }
    }
}
