/*
 * Exposes a text looked up by Id from an ILocalizer and refreshes it whenever the localizer
 * reports a CurrentCulture change. Derived classes can reshape the looked-up value through
 * GetTextFromValue.
 */
using System;
using System.ComponentModel;
using Localization;

namespace Ixmetia.Localization.LocalizedTexts {
  public abstract class LocalizedTextBase : INotifyPropertyChanged {
    private string _textBase;
    private readonly global::Localization.ILocalizer _localizer;
    
    protected readonly string Id;

    protected LocalizedTextBase(string textId, global::Localization.ILocalizer localizer) {
      Id = textId;
      _localizer = localizer;
      _localizer.PropertyChanged += OnCultureChanged;
      // This virtual path runs before a derived constructor body, so an override cannot rely on
      // fields that body sets.
      UpdateText();
    }

    public string Text {
      get => _textBase;
      private set {
        // The stored text is the transformed value, and a notification is raised even when the
        // text is unchanged.
        _textBase = GetTextFromValue(value);
        OnPropertyChanged("Text");
      }
    }

    protected void UpdateText() {
      Text = _localizer[Id];
    }

    protected virtual string GetTextFromValue(string value) {
      return value;
    }

    private void OnCultureChanged(object sender, PropertyChangedEventArgs e) {
      // Other localizer property changes are ignored.
      if (e.PropertyName.Equals("CurrentCulture")) {
        UpdateText();
      }
    }
    
    #region PropertyChanged event
    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged(string propertyName = "") {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion
  }
}
