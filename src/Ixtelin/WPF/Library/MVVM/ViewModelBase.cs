/*
 * Base for view models that report property changes through INotifyPropertyChanged. Property
 * setters call Set, which writes the backing field and raises PropertyChanged with the caller's
 * name, filled in by CallerMemberName. Cleanup unregisters the instance from Messenger.Default, so
 * overrides should call the base.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtelin.WPF.Library.MVVM.Messaging;

namespace Ixtelin.WPF.Library.MVVM
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values return false without touching the field or raising the event.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public virtual void Cleanup()
        {
            Messenger.Default.Unregister(this);
        }
    }
}
