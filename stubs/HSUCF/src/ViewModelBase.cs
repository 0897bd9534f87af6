// Stand-in for the HSUCF view-model base (outside code): property-change notification, and a
// value store keyed by the calling property (GetValue(() => P) / SetValue(() => P, v), the lambda's
// body in either form, so also () => { return P; }).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace HSUCF.WPF.Core
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(NameOf(property));
        }

        protected T GetValue<T>(Func<T> property, [CallerMemberName] string name = null)
        {
            object value;
            return values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        protected void SetValue<T>(Func<T> property, T value, [CallerMemberName] string name = null)
        {
            object old;
            if (values.TryGetValue(name, out old) && Equals(old, value))
                return;
            values[name] = value;
            OnPropertyChanged(name);
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>Notifies a change of the named property whose setter forwards its value elsewhere.</summary>
        protected void AssignmentProperty(string propertyName, object value)
        {
            values[propertyName] = value;
            OnPropertyChanged(propertyName);
        }

        public virtual void Dispose()
        {
            PropertyChanged = null;
        }

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
