/*
 * Keeps property values in a dictionary per instance, keyed by property name, and raises
 * PropertyChanged only when a set changes the stored value. Subclass properties read through
 * GetPropertyValue and write through a SetPropertyValue overload. Each overload compares the new
 * value with EqualityComparer, stores it, then notifies the property itself and after it any
 * dependent names.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DRASATOR.Servicetool.Setup
{
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Returns default(T) for a name that was never stored; a stored value of another type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected T GetPropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            if (_properties.TryGetValue(propertyName, out var result))
            {
                return (T)result;
            }

            return default(T);
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetPropertyValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            // An unset name reads as default(T), so setting a bool to false the first time counts
            // as no change: nothing is stored and no event fires.
            if (ValueHasChanged(value, propertyName))
            {
                _properties[propertyName] = value;
                NotifyPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// A call with exactly one dependent name binds to this overload rather than the params
        /// one; both notify the property before its dependents.
        /// </summary>
        protected void SetPropertyValue<T>(T value, string propertyName, string dependentProperty)
        {
            if (ValueHasChanged(value, propertyName))
            {
                _properties[propertyName] = value;
                NotifyPropertyChanged(propertyName);
                NotifyPropertyChanged(dependentProperty);
            }
        }

        protected void SetPropertyValue<T>(T value, string propertyName, params string[] dependentProperties)
        {
            if (ValueHasChanged(value, propertyName))
            {
                _properties[propertyName] = value;
                NotifyPropertyChanged(propertyName);

                foreach (var propName in dependentProperties)
                {
                    NotifyPropertyChanged(propName);
                }
            }
        }

        private bool ValueHasChanged<T>(T value, string propertyName)
        {
            var currentValue = GetPropertyValue<T>(propertyName);
            return !EqualityComparer<T>.Default.Equals(currentValue, value);
        }
    }
}
