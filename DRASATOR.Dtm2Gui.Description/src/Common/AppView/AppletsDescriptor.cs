/*
 * Supplies derived classes with static helpers that each create, fill and return one descriptor of
 * an application view: applet levels, tabbed applet configurations, live-view parameter lists,
 * level 1 and level 2 headings, device parameter bindings and visibility settings. None of the
 * helpers adds its result to AppViewStructure, so a derived class must attach what it builds.
 * Applet types are stored by name, which is the assembly-qualified name with the version part cut
 * off by Config.GetCommandHandlerValidName. Null lists passed to the helpers count as empty. The
 * only instance state is the parameter collection handed to the constructor and an app view that
 * starts empty.
 */
using System;
using System.Collections.Generic;

using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DeviceControlsLib.GuiDescription.Common;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;

using DRASATOR.Dtm2Gui.Description.Helper;

using AppletLevelDescriptor = DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet.AppletLevelDescriptor;

namespace DRASATOR.Dtm2Gui.Description.Common.AppView
{
    public abstract class AppletsDescriptor
    {
        #region Properties
        /// <summary>
        /// Holds the collection passed to the constructor for use by derived classes; nothing in
        /// this class reads it.
        /// </summary>
        protected GuiParametersCollectionDescriptor GuiParametersDescription { get; private set; }
        /// <summary>
        /// A new, empty AppViewDescriptor made in the constructor, so each instance has its own
        /// view for derived classes to fill.
        /// </summary>
        public AppViewDescriptor AppViewStructure { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The collection is stored as given, with no null check.
        /// </summary>
        protected AppletsDescriptor(GuiParametersCollectionDescriptor guiParametersDescription)
        {
            GuiParametersDescription = guiParametersDescription;
            AppViewStructure = new AppViewDescriptor();
        }
        #endregion

        #region Appletdefinition

        /// <summary>
        /// Generate a level description with multiple applets. (No tabview)
        /// </summary>
        /// <param name="appletType">Type of the applet.</param>
        /// <param name="configurationDescriptor">The applet configuration description.</param>
        /// <returns></returns>
        protected static AppletLevelDescriptor CreateAppletLevelDescription(Type appletType, ConfigurationDescriptor configurationDescriptor)
        {
            AppletLevelDescriptor level2Description = new AppletLevelDescriptor
            {
                ConfigurationDescription = configurationDescriptor,
                ControlName = Helper.Config.GetCommandHandlerValidName(appletType.AssemblyQualifiedName)
            };
            return level2Description;
        }

        /// <summary>
        /// Generate a level description with one applet. (No tabview)
        /// </summary>
        /// <param name="applet">Type of the applet.</param>
        /// <param name="tabDescriptors">Description for the tabs</param>
        /// <returns></returns>
        protected static AppletLevelDescriptor CreateAppletDescription(Type applet, List<TabDescriptor> tabDescriptors)
        {
            // Uses the same naming rule as CreateAppletLevelDescription, but the configuration is
            // always a new TabbedAppletDescriptor built from the given tabs.
            AppletLevelDescriptor level2DescriptorBase = new AppletLevelDescriptor();
            level2DescriptorBase.ControlName = Helper.Config.GetCommandHandlerValidName(applet.AssemblyQualifiedName);

            TabbedAppletDescriptor tabDescriptor = new TabbedAppletDescriptor();

            // A null list gives a tabbed configuration with no tabs instead of an error. Tabs are
            // added one at a time in list order, so later changes to the caller's list do not
            // reach the descriptor.
            if (tabDescriptors != null)
            {
                foreach (var tabDescription in tabDescriptors)
                {
                    tabDescriptor.TabDescription.Add(tabDescription);
                }
            }

            level2DescriptorBase.ConfigurationDescription = tabDescriptor;
            return level2DescriptorBase;
        }

        protected static LifeViewAppletDescriptor CreateLifeViewAppletDescription(List<DeviceParameterDescriptor> parameterDescriptors)
        {
            LifeViewAppletDescriptor retValue = new LifeViewAppletDescriptor();

            // A null list gives an empty live-view descriptor. Otherwise the parameters are
            // appended in list order.
            if (parameterDescriptors != null)
            {
                foreach (DeviceParameterDescriptor parameterDescriptor in parameterDescriptors)
                {
                    retValue.DeviceParametersDescription.Add(parameterDescriptor);
                }
            }


            return retValue;
        }

        /// <summary>
        /// With neither moduleType nor hmiType, DeviceTypeDescription stays null. The text ID
        /// defaults to null and the help ID to an empty string, and CreateLanguageDescription
        /// handles both of these the same way through string.IsNullOrEmpty. Visibility is always a
        /// new descriptor with no dependencies, null online and offline flags and no user rights.
        /// </summary>
        protected static Level1Descriptor CreateLevel1Description(ModuleType? moduleType = null, HMIType? hmiType = null, string textResourceID = null, string helpResourceID = "")
        {
            Level1Descriptor level1Descriptor = new Level1Descriptor
            {
                LanguageDescription =
                    Helper.Config.CreateLanguageDescription(textResourceID, helpResourceID),
                DeviceTypeDescription = CreateDeviceTypeDescription(moduleType, hmiType),
                VisibilityDescription = CreateVisbilityDescription(null, null, null, null)
            };

            return level1Descriptor;
        }

        /// <summary>
        /// Only the language part is set; every other member of Level2Descriptor keeps its default.
        /// </summary>
        protected static Level2Descriptor CreateLevel2Description(string textResourceID, string helpResourceID = "")
        {
            Level2Descriptor level2Descriptor = new Level2Descriptor
            {
                LanguageDescription = Helper.Config.CreateLanguageDescription(textResourceID, helpResourceID),
            };

            return level2Descriptor;
        }
        #endregion

        #region Parameter definition
        /// <summary>
        /// The HMI type defaults to the enum's zero value (None), which counts as unspecified, as in
        /// the overload below.
        /// </summary>
        protected static DeviceParameterDescriptor CreateDeviceParameterDescription(int internalId, ModuleType moduleType, HMIType hmiType = default(HMIType), FieldbusModuleType fieldbusModuleType = FieldbusModuleType.NoFieldbus)
        {
            // Unlike the single-argument overload, the caller chooses the module type here, and
            // the fieldbus type is set explicitly (NoFieldbus unless given).
            return new DeviceParameterDescriptor
            {
                AssociatedToDeviceType = new DeviceTypeDescriptor
                {
                    HmiType = hmiType,
                    ModuleType = moduleType,
                    FieldbusModuleType = fieldbusModuleType
                },
                InternalId = internalId
            };
        }

        protected static DeviceParameterDescriptor CreateDeviceParameterDescription(int internalId)
        {
            // This overload always ties the parameter to the main module (Drive) with any HMI type, and leaves
            // the fieldbus module type at its default.
            return new DeviceParameterDescriptor
            {
                AssociatedToDeviceType = new DeviceTypeDescriptor
                {
                    ModuleType = ModuleType.Drive,
                    HmiType = HMIType.None
                },
                InternalId = internalId
            };
        }


        /// <summary>
        /// Returns null when neither value is given. When only one is given, the other keeps the
        /// DeviceTypeDescriptor default; for example, moduleType Drive with a null hmiType gives
        /// ModuleType Drive and the default HmiType.
        /// </summary>
        private static DeviceTypeDescriptor CreateDeviceTypeDescription(ModuleType? moduleType, HMIType? hmiType)
        {
            if (!moduleType.HasValue && !hmiType.HasValue)
            {
                return null;
            }

            DeviceTypeDescriptor deviceTypeDescriptor = new DeviceTypeDescriptor();

            if (moduleType.HasValue)
            {
                deviceTypeDescriptor.ModuleType = moduleType.Value;
            }

            if (hmiType.HasValue)
            {
                deviceTypeDescriptor.HmiType = hmiType.Value;
            }

            return deviceTypeDescriptor;
        }

        /// <summary>
        /// The flags and the user rights are stored as given, nulls included. Dependencies are
        /// appended to the descriptor's own list, and a null list adds nothing.
        /// </summary>
        protected static VisibilityDescriptor CreateVisbilityDescription(List<DependencyGuiParameterDescriptor> dependencyGuiParameters, bool? isAvailableWhenOnline = null, bool? isAvailableWhenOffline = null, UserRightsDescriptor userRightsDescription = null)
        {
            VisibilityDescriptor descriptor = new VisibilityDescriptor
            {
                IsAvailableWhenOnline = isAvailableWhenOnline,
                IsAvailableWhenOffline = isAvailableWhenOffline,
                UserRightsDescription = userRightsDescription
            };

            if (dependencyGuiParameters != null)
            {
                descriptor.DependencyGuiParameterDescription.AddRange(dependencyGuiParameters);
            }

            return descriptor;
        }
        #endregion
    }
}
