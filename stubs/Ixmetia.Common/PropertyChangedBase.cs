// Stands in for the DTM toolkit's common library (Ixmetia.Common): view model base class.
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixmetia.Common
{
    /// <summary>Keeps property values by name; a value never set reads as default(T).</summary>
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected T GetPropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            return mValues.TryGetValue(propertyName, out var value) ? (T)value : default(T);
        }

        /// <summary>Stores the value and notifies only when it differs from the current one.</summary>
        protected void SetPropertyValue<T>(T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(GetPropertyValue<T>(propertyName), value)) return;
            mValues[propertyName] = value;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>As above; a change also notifies the property that derives from this one.</summary>
        protected void SetPropertyValue<T>(T value, string propertyName, string dependentPropertyName)
        {
            if (EqualityComparer<T>.Default.Equals(GetPropertyValue<T>(propertyName), value)) return;
            SetPropertyValue(value, propertyName);
            NotifyPropertyChanged(dependentPropertyName);
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
