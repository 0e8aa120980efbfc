/*
 * Wraps one culture with a checked flag that raises PropertyChanged for list bindings.
 */
using System.ComponentModel;
using System.Globalization;

namespace Ixmetia.Localization.Data {
  public class CultureItem : INotifyPropertyChanged {
    private bool _isChecked;

    public CultureInfo Culture { get; private set; }

    public bool IsChecked {
      get => _isChecked;
      set {
        // The event is raised only on a real change, which ends the re-entrant setter calls in
        // AvailableCultures.
        if (value != _isChecked) {
          _isChecked = value;
          OnPropertyChanged("IsChecked");
        }
      }
    }

    public CultureItem(CultureInfo culture) {
      Culture = culture;
    }

    #region PropertyChanged event

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }
}
