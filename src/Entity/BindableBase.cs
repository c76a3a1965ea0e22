/*
 * Base for bindable objects: SetProperty stores a new value and raises PropertyChanged with the
 * calling property's name, but only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace dordeDex.Common.Entity
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void SetProperty<T>(ref T prop, T value, [CallerMemberName] string callerName="")
        {
            // Uses default equality, so assigning an equal value raises no event.
            if (!EqualityComparer<T>.Default.Equals(prop, value))
            {
                prop = value;
                OnPropertyChanged(callerName);
            }
        }
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a concurrent unsubscribe cannot null it
            // between the check and the call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }  
		
    }
}
