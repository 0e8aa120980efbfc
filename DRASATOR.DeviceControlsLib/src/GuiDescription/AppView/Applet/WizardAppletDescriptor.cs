/*
 * Wizard page configuration with page name, file name, page id and page type, plus a typed
 * parameter list that GetParametersByParameterType filters. The constructor sets the name and file
 * name to empty strings and the page type to FlashControl, while PageId keeps its default of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet {
    [DataContract(Namespace = "")] public class WizardAppletDescriptor : ConfigurationDescriptor {
        #region Constructor
        public WizardAppletDescriptor() {
            Filename = "";
            PageName = "";
            PageType = WizardPageType.FlashControl;
            DeviceParametersDescription = new List<WizardDeviceParameterDescriptor>();
        }
        #endregion Constructor

        [DataMember] public string PageName { get; set; }
        [DataMember] public string Filename { get; set; }
        [DataMember] public string PageId { get; set; }
        [DataMember] public WizardPageType PageType { get; set; }
        [DataMember] public List<WizardDeviceParameterDescriptor> DeviceParametersDescription { get; private set; }

        /// <summary>
        /// Always returns a new list: a null parameterType copies every entry, otherwise only
        /// entries with that ParameterType are copied. For example, entries typed X, Y and X
        /// filtered by X give two entries. A null or empty source list gives an empty result.
        /// </summary>
        public List<WizardDeviceParameterDescriptor> GetParametersByParameterType(WizardParameterType? parameterType)
        {
            var parametersByType = new List<WizardDeviceParameterDescriptor>();

            if (DeviceParametersDescription != null && DeviceParametersDescription.Count > 0)
            { 
                DeviceParametersDescription
                    .FindAll(p => !parameterType.HasValue || p.ParameterType == parameterType.Value)
                    .ForEach(parametersByType.Add);
            }
            
            return parametersByType;

        }

    }
}

namespace DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet
{
    /// <summary>
    /// Device parameter reference that also carries a WizardParameterType, which
    /// GetParametersByParameterType uses for filtering.
    /// </summary>
    [DataContract]
    public class WizardDeviceParameterDescriptor : DeviceParameterDescriptor
    {
        #region Constructor
        public WizardDeviceParameterDescriptor()
        {
        }
        #endregion Constructor
        [DataMember] public WizardParameterType ParameterType { get; set; }
    }
}
