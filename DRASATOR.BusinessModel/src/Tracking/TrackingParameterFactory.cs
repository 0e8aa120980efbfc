/*
 * Builds TrackingParameter records for one device instance, taking labels and units from their
 * English text so the telemetry does not depend on the UI culture. GetAllParameters reports the
 * current value of every up/downloadable parameter from the device's own data set.
 * GetModifiedTrackingParameters compares the global edit data set with that data set and reports
 * only changed parameters, with old and new values, display values and units. The device data set
 * is looked up once in the constructor and supplies the current or old values to every method.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.IDTMLib.Tracking;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common.Localization;

namespace  DRASATOR.BusinessModel.Tracking
{
    public class TrackingParameterFactory
    {
        private readonly DeviceInstance mDeviceInstance;
        private readonly IParameterDataSet mDeviceInstanceDataSet;
        private readonly IParameterLogicFactory mParameterLogicFactory;
        private readonly IParameterManager mParameterManager;

        public TrackingParameterFactory(IParameterManager parameterManager, IParameterLogicFactory parameterLogicFactory, DeviceInstance deviceInstance)
        {
            mParameterManager = parameterManager ?? throw new ArgumentNullException(nameof(parameterManager));
            mParameterLogicFactory = parameterLogicFactory ?? throw new ArgumentNullException(nameof(parameterLogicFactory));
            mDeviceInstance = deviceInstance ?? throw new ArgumentNullException(nameof(deviceInstance));
            // Source of the current values for GetAllParameters and of the old values, old display
            // values and old units for changed parameters.
            mDeviceInstanceDataSet = mParameterManager.GlobalInstanceDataSet.GetDeviceDataSet(deviceInstance);
        }

        public IList<TrackingParameter> GetAllParameters()
        {
            // All data objects known to the manager are first filtered to those that can be
            // uploaded or downloaded, then mapped to descriptors and converted one by one.
            var downloadableDataObjects = ParameterManager.GetUpDownloadableDataObjects(mParameterManager.DataObjects);
            return mParameterManager.GetParameterDescriptors(downloadableDataObjects).Select(CreateTrackingParameter).ToList();
        }

        public IList<TrackingParameter> GetModifiedTrackingParameters(IList<DataObjectDescriptor> upDownloadableDataObjects)
        {
            if (upDownloadableDataObjects == null)
            {
                throw new ArgumentNullException(nameof(upDownloadableDataObjects));
            }
            var editDataSet = mParameterManager.GlobalEditDataSet;
            // Only data objects whose value in the edit set counts as modified against
            // editDataSet.Parent for this device produce entries, so an unmodified edit set yields
            // an empty list.
            var modifiedDataObjects = GetModifiedDataObjects(editDataSet, upDownloadableDataObjects);
            var result = new List<TrackingParameter>();
            foreach (var parameterDescriptor in mParameterManager.GetParameterDescriptors(modifiedDataObjects))
            {
                result.Add(CreateChangedParameter(parameterDescriptor, editDataSet));
            }
            return result;
        }

        private static string GetCultureInvariantText(Ixmetia.Common.Localization.String localizedString)
        {
            // Picks the "en" entry regardless of the current UI culture, so the telemetry text is
            // the same on every machine.
            return localizedString.Values["en"];
        }

        private TrackingParameter CreateChangedParameter(ParameterDescriptor parameterDescriptor, IGlobalParameterDataSet editDataSet)
        {
            // The new value, display value and unit come from the edit data set, while the old
            // ones come from the device instance data set held by this factory.
            var newValue = editDataSet.GetValue(parameterDescriptor.DataObject, mDeviceInstance);
            var oldValue = mDeviceInstanceDataSet.GetValue(parameterDescriptor.DataObject);
            var displayValue = editDataSet.GetCultureInvariantDisplayValue(parameterDescriptor, mDeviceInstance);

            return new TrackingParameter
            {
                MenuId = parameterDescriptor.MenuNumber.Trim(),
                DisplayName = GetCultureInvariantDisplayName(parameterDescriptor).Trim(),
                Value = Convert.ToString(newValue).Trim(),
                OldValue = Convert.ToString(oldValue).Trim(),
                DisplayValue = displayValue.Trim(),
                OldDisplayValue = GetCultureInvariantDisplayValue(parameterDescriptor).Trim(),
                OldUnit = GetCultureInvariantUnit(parameterDescriptor),
                Unit = GetCultureInvariantUnit(parameterDescriptor, editDataSet.GetDeviceDataSet(mDeviceInstance))
            };
        }

        private TrackingParameter CreateTrackingParameter(ParameterDescriptor parameterDescriptor)
        {
            return new TrackingParameter
            {
                MenuId = parameterDescriptor.MenuNumber.Trim(),
                Unit = GetCultureInvariantUnit(parameterDescriptor),
                Value = Convert.ToString(mDeviceInstanceDataSet.GetValue(parameterDescriptor.DataObject)).Trim(),
                DisplayValue = GetCultureInvariantDisplayValue(parameterDescriptor).Trim(),
                DisplayName = GetCultureInvariantDisplayName(parameterDescriptor).Trim()
            };
        }

        private string GetCultureInvariantDisplayName(ParameterDescriptor parameterDescriptor)
        {
            return GetCultureInvariantText(parameterDescriptor.Label.Text);
        }

        private string GetCultureInvariantDisplayValue(ParameterDescriptor parameterDescriptor)
        {
            return mDeviceInstanceDataSet.GetCultureInvariantDisplayValue(parameterDescriptor);
        }

        private string GetCultureInvariantUnit(ParameterDescriptor parameterDescriptor)
        {
            // Only parameters whose logic is returned as an INumberLogic have a unit. Otherwise
            // the null-conditional yields null, the method returns null, and the record's unit
            // stays null.
            var unitDescriptor = mParameterLogicFactory.GetParameterLogic<INumberLogic>(parameterDescriptor)?.GetActiveUnit(mDeviceInstanceDataSet, parameterDescriptor);
            return unitDescriptor == null ? null : GetCultureInvariantText(unitDescriptor.Label.Text).Trim();
        }

        private string GetCultureInvariantUnit(ParameterDescriptor parameterDescriptor, IParameterDataSet dataSet)
        {
            // Same lookup as the overload above but against the given data set, so the new unit
            // can differ from the old one when the active unit depends on values in that data set.
            var unitDescriptor = mParameterLogicFactory.GetParameterLogic<INumberLogic>(parameterDescriptor)?.GetActiveUnit(dataSet, parameterDescriptor);
            return unitDescriptor == null ? null : GetCultureInvariantText(unitDescriptor.Label.Text);
        }

        private List<DataObjectDescriptor> GetModifiedDataObjects(IGlobalParameterDataSet editDataSet, IList<DataObjectDescriptor> upDownloadableDataObjects)
        {
            return upDownloadableDataObjects.Where(dataObjectDescriptor =>
                editDataSet.IsDataObjectValueModified(dataObjectDescriptor, mDeviceInstance, editDataSet.Parent)
            ).ToList();
        }
    }
}
