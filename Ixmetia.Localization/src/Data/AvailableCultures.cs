/*
 * Keeps a list of checkable culture items and one selected culture in step. Checking an item sets
 * SelectedCulture, and its setter rewrites IsChecked on every item so only items equal to that
 * culture stay checked. When the flag allows, the setter also switches Localizer.Instance's
 * culture, then raises PropertyChanged. The constructor must build the items before it assigns
 * SelectedCulture, because the setter walks CultureItems.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Ixmetia.Localization.Data {
  public class AvailableCultures : INotifyPropertyChanged {
    private CultureInfo _selectedCulture;
    private readonly bool _updateCurrentCulture;

    public ObservableCollection<CultureItem> CultureItems { get; set; }

    public CultureInfo SelectedCulture {
      get => _selectedCulture;
      set {
        // If the newly checked item raises its event, the handler sets this property again. The
        // nested pass changes no flags, so it stops there, though the switch and the notification
        // then run twice.
        _selectedCulture = value;
        UncheckAllOthers(value);
        // The culture is switched only when the flag was passed in and a Localizer instance
        // exists.
        if (_updateCurrentCulture && Localizer.Instance != null) {         
          Localizer.Instance.SwitchCulture(value);
        }
        OnPropertyChanged("SelectedCulture");
      }
    }

    /// <summary>
    /// Create AvailableCultures using the given CultureInfos. If this object should update the current culture using Localizer.Instance, set updateCurrentCulture to true.
    /// </summary>
    public AvailableCultures(IEnumerable<CultureInfo> availableCultures, bool updateCurrentCulture) {
      _updateCurrentCulture = updateCurrentCulture;
      CreateCultureItems(availableCultures);
      // Without a Localizer instance, SelectedCulture stays null and no item is checked.
      if (Localizer.Instance != null) {
        SelectedCulture = Localizer.Instance.CurrentCulture;
      }
    }

    private void CreateCultureItems(IEnumerable<CultureInfo> availableCultures) {
      var newList = new ObservableCollection<CultureItem>();

      foreach (var culture in availableCultures) {
        var currentCultureItem = new CultureItem(culture);
        // Each item reports back here, so a checkbox toggle can drive the selection.
        currentCultureItem.PropertyChanged += OnCultureChanged;
        newList.Add(currentCultureItem);
      }

      CultureItems = newList;
    }

    private void OnCultureChanged(object sender, PropertyChangedEventArgs e) {
      if (sender != null) {
        var current = sender as CultureItem;
        // Only a change to checked selects a culture; unchecking an item leaves the selection as
        // it was.
        if (e.PropertyName.Equals("IsChecked") && current != null && current.IsChecked) {
          SelectedCulture = current.Culture;
        }
      }
    }

    private void UncheckAllOthers(CultureInfo culture) {
      foreach (var item in CultureItems) {
        // Equals is called on each item's culture, so a null selection unchecks every item.
        item.IsChecked = item.Culture.Equals(culture);
      }
    }

    #region PropertyChanged event

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }
}
