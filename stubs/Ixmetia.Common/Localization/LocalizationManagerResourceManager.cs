// Stands in for the DTM toolkit's common library (Ixmetia.Common): the resource manager that
// designer code hands to ApplyResources.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Ixmetia.Common.Localization
{
    /// <summary>
    /// Applies a form's own embedded resources (layout and texts) in the localization manager's
    /// culture; a form without resources keeps what its designer code set.
    /// </summary>
    public class LocalizationManagerResourceManager : ComponentResourceManager
    {
        private readonly ILocalizationManager mLocalization;
        private readonly bool mHasResources;

        public LocalizationManagerResourceManager(ILocalizationManager localization, Type type) : base(type)
        {
            mLocalization = localization;
            mHasResources = type.Assembly.GetManifestResourceInfo(type.FullName + ".resources") != null;
        }

        public override void ApplyResources(object value, string objectName, CultureInfo culture)
        {
            if (mHasResources) base.ApplyResources(value, objectName, culture ?? mLocalization?.CurrentCulture);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            return mHasResources ? base.GetObject(name, culture ?? mLocalization?.CurrentCulture) : null;
        }

        public override string GetString(string name, CultureInfo culture)
        {
            return mHasResources ? base.GetString(name, culture ?? mLocalization?.CurrentCulture) : null;
        }
    }
}
