/*
 * Builds the application view tree for one device description: the constructor creates level-1
 * entries, fills each with level-2 entries, and each level-2 entry holds applet descriptions
 * (tabbed view groups or flash wizards) that list device parameters by internal ID. Private
 * helpers produce tabs, groups, wizard applet descriptors and parameter descriptors. The wizard
 * page builders combine these with visibility rules keyed on GUI parameters, which are looked up
 * in the collection passed to the constructor. The sensor-off page is made by building the
 * sensor-on page and then editing its visibility list and flash applet, so it depends on the order
 * in which the sensor-on builder adds entries. Level-2 and applet-level descriptors are built once
 * and the same instances are attached under several level-1 entries.
 */
using DRASATOR.DeviceControlsLib.GuiDescription.Common;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView;
using System.Collections.Generic;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard;
using DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet;
using Ixmetia.GUILib.GuiDescription.Common;
using Ixmetia.Common.Localization;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.Dtm2Gui.Description.Common.AppView;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.Dtm2Gui.Description.Helper;
using DRASATOR.Dtm2Gui.Description.PD.GuiParams;

namespace DRASATOR.Dtm2Gui.Description.PD.AppView
{
/// <summary>
/// The class declares no fields of its own. Its state lives in the AppViewStructure and
/// GuiParametersDescription members it uses, and the whole tree is built inside the constructor.
/// </summary>
public class AppletsDescriptorPD : AppletsDescriptor
    {
    #region Constructors

    /// <summary>
    /// The argument goes to the base constructor. GuiParametersDescription, which
    /// CreateDependentGuiParameter reads, is then used by the wizard page builders called below.
    /// Level-1 entries are appended to AppViewStructure in this order: system, advanced HMI, basic
    /// HMI, DPM HMI, pump drive.
    /// </summary>
    public AppletsDescriptorPD(GuiParametersCollectionDescriptor guiParametersDescription)
            : base(guiParametersDescription)
        {
        // Built once and attached to the overview level 2 and to all three pump drive test
        // entries, so these four level-2 entries share one applet-level object.
        AppletLevelDescriptor tabbedAppletLevelDescriptorOverview = CreateAppletDescription(typeof(TabbedViewGroupApplet),
                                                                                            new List<TabDescriptor>()
                                                                                                {
                                                                                                CreateTabDescriptionOverview()
                                                                                                });
        // Used only by the alerts level 2, and that level 2 is itself shared by the advanced,
        // basic, DPM and pump drive entries.
        AppletLevelDescriptor tabbedAppletLevelDescriptor2 = CreateAppletDescription(typeof(TabbedViewGroupApplet),
                                                                                     new List<TabDescriptor>()
                                                                                         {CreateTabDescription2()});

        // The alerts level 2 shows the five-parameter tab from CreateTabDescription2.
        Level2Descriptor level2DescriptionAlerts = CreateLevel2Description(
            "DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_ALERTS");
        level2DescriptionAlerts.AppletLevelDescription.Add(tabbedAppletLevelDescriptor2);

        Level2Descriptor level2DescriptionOverview = CreateLevel2Description(
            "DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_OVERVIEW");
        level2DescriptionOverview.AppletLevelDescription.Add(tabbedAppletLevelDescriptorOverview);

        // Each wizard page level 2 is created once here, and the same instance goes into several
        // level-1 entries: sensor-on and sensor-off into advanced and basic HMI, page 2 into
        // advanced and DPM HMI. A later change to one of them therefore shows under every entry
        // holding it.
        Level2Descriptor level2DescriptorForWizardPage1_SensorOn =
            CreateLevel2DescriptorForWizardPage1_SensorOn();
        Level2Descriptor level2DescriptorForWizardPage1_SensorOff =
            CreateLevel2DescriptorForWizardPage1_SensorOff();
        Level2Descriptor level2DescriptorForWizardPage2 = CreateLevelDescriptorForWizardPage2();

        // Passing null for both module and HMI type makes this system entry the only level-1 entry
        // built without a device type. It holds only the overview level 2.
        Level1Descriptor basicHmi = CreateLevel1Description(null, null,
                                                            "DRASATOR.DTMLib|Resource|TEXT_LEVEL1_DESCRIPTION_SYSTEM");
        basicHmi.Level2Description.Add(level2DescriptionOverview);
        AppViewStructure.Level1Description.Add(basicHmi);
      
        // Advanced HMI gets all four shared level-2 entries. Basic HMI below leaves out wizard
        // page 2, and DPM HMI leaves out both page 1 variants.
        Level1Descriptor advancedHmi = CreateLevel1Description(ModuleType.HMI,
                                                               HMIType.Advanced,
                                                               "DRASATOR.DTMLib|Resource|LBL_ADVANCED_HMI");
        advancedHmi.Level2Description.Add(level2DescriptorForWizardPage1_SensorOn);
        advancedHmi.Level2Description.Add(level2DescriptorForWizardPage1_SensorOff);
        advancedHmi.Level2Description.Add(level2DescriptorForWizardPage2);
        advancedHmi.Level2Description.Add(level2DescriptionAlerts);
        AppViewStructure.Level1Description.Add(advancedHmi);

        Level1Descriptor basicHmi1 = CreateLevel1Description(ModuleType.HMI,
                                                             HMIType.Basic,
                                                             "DRASATOR.DTMLib|Resource|LBL_BASIC_HMI");
        basicHmi1.Level2Description.Add(level2DescriptorForWizardPage1_SensorOn);
        basicHmi1.Level2Description.Add(level2DescriptorForWizardPage1_SensorOff);
        basicHmi1.Level2Description.Add(level2DescriptionAlerts);
        AppViewStructure.Level1Description.Add(basicHmi1);

        Level1Descriptor dpmHmi = CreateLevel1Description(ModuleType.HMI,
                                                          HMIType.Dpm,
                                                          "DRASATOR.DTMLib|Resource|LBL_DPM_HMI");
        dpmHmi.Level2Description.Add(level2DescriptorForWizardPage2);
        dpmHmi.Level2Description.Add(level2DescriptionAlerts);
        AppViewStructure.Level1Description.Add(dpmHmi);
        
        // The pump drive entry carries alerts plus three test level-2 entries. Each test entry
        // shows the same overview applet but has a different visibility description.
        Level1Descriptor pumpDriveLevel1 = CreateLevel1Description(ModuleType.Drive,
                                                                   HMIType.None,
                                                                   "DRASATOR.DTMLib|Resource|LBL_PUMP_DRIVE");
        pumpDriveLevel1.Level2Description.Add(level2DescriptionAlerts);
        Level2Descriptor pumpDriveLevelTestServiceRights1 = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEST_ONLY_VISIBLE_WHEN_ONLINE");
        // The flags (true, false) here are the reverse of the (false, true) used for the offline
        // entry below. The label keys name the intended conditions, online and offline.
        pumpDriveLevelTestServiceRights1.VisibilityDescription = CreateVisbilityDescription(null, true, false);
        pumpDriveLevelTestServiceRights1.AppletLevelDescription.Add(tabbedAppletLevelDescriptorOverview);
        pumpDriveLevel1.Level2Description.Add(pumpDriveLevelTestServiceRights1);
        Level2Descriptor pumpDriveLevelTestServiceRights2 = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEST_ONLY_VISIBLE_WHEN_OFFLINE");
        pumpDriveLevelTestServiceRights2.VisibilityDescription = CreateVisbilityDescription(null, false, true);
        pumpDriveLevelTestServiceRights2.AppletLevelDescription.Add(tabbedAppletLevelDescriptorOverview);
        pumpDriveLevel1.Level2Description.Add(pumpDriveLevelTestServiceRights2);
        Level2Descriptor pumpDriveLevelTestServiceRights3 = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEST_ONLY_VISIBLE_WITH_SERVICE_RIGHTS");
        // The first three visibility arguments stay null, so this entry is restricted only by the
        // user rights descriptor with service read level.
        pumpDriveLevelTestServiceRights3.VisibilityDescription = CreateVisbilityDescription(null, null, null,
                                                                                            UserRights.CreateUserRightsDescriptorWithReadLevelService());
        pumpDriveLevelTestServiceRights3.AppletLevelDescription.Add(tabbedAppletLevelDescriptorOverview);
        pumpDriveLevel1.Level2Description.Add(pumpDriveLevelTestServiceRights3);
        AppViewStructure.Level1Description.Add(pumpDriveLevel1);
        }
    #endregion

    #region Methods

        /// <summary>
        /// Returns one tab with one group holding a single drive parameter, 16396, with no HMI
        /// type. This tab is the only one in the overview applet shared by four level-2 entries.
        /// </summary>
        private TabDescriptor CreateTabDescriptionOverview()
        {
        TabDescriptor tabDescription = new TabDescriptor()
                {
                    LanguageDescription =
                    {
                        Text = new String("Tab Overview Content"),
                        Help = new String("Tab Overview Help")
                    }
                };
        GroupDescriptor group = new GroupDescriptor()
            {
                LanguageDescription =
                {
                    Text = new String("Group of Tab Overview Content"),
                    Help = new String("Group of Tab Overview Help")
                }
            };
        group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(16396,
                                                                               ModuleType.Drive,
                                                                               HMIType.None));
        tabDescription.GroupDescription.Add(group);

        return tabDescription;
        }

        /// <summary>
        /// Returns one tab with one group of five parameters in the order 17478, 17444, 17480,
        /// 17442, 17482. Only 17480 is given a module type other than Drive.
        /// </summary>
        private TabDescriptor CreateTabDescription2()
            {
            TabDescriptor tabDescription = new TabDescriptor()
                {
                    LanguageDescription =
                        {
                            Text = new String("Tab 1 Content"),
                            Help = new String("Tab 1 Help")
                        }
                };
            GroupDescriptor group = new GroupDescriptor()
                {
                    LanguageDescription =
                        {
                            Text = new String("Group of Tab 1 Content"),
                            Help = new String("Group of Tab 1 Help")
                        }
                };
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(17478,
                                                                                   ModuleType.Drive,
                                                                                   HMIType.None));
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(17444,
                                                                                   ModuleType.Drive,
                                                                                   HMIType.None));
            // Unlike the others in this group, this parameter is tied to a fieldbus module (meant:
            // METALine type, which FieldbusModuleType lacks; NoFieldbus leaves the kind open).
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(17480,
                                                                                   ModuleType.Fieldbus,
                                                                                   HMIType.None,
                                                                                   FieldbusModuleType.NoFieldbus));
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(17442,
                                                                                   ModuleType.Drive,
                                                                                   HMIType.None));
            // This parameter carries the Drive module type and was meant to carry a METALine
            // fieldbus type too (missing in FieldbusModuleType, so left open).
            group.DeviceParametersDescription.Add(CreateDeviceParameterDescription(17482,
                                                                                   ModuleType.Drive,
                                                                                   HMIType.None,
                                                                                   FieldbusModuleType.NoFieldbus));
            tabDescription.GroupDescription.Add(group);

            return tabDescription;
            }

        /// <summary>
        /// Appends the parameter lists to the applet's DeviceParametersDescription in the order
        /// given, without removing duplicates, so an ID present in two lists appears twice. An
        /// empty outer list yields an applet with no parameters.
        /// </summary>
        private WizardAppletDescriptor CreateFlashAppletDescription(string pageId, string flashFilename, WizardPageType pageType,
                                                                    List<List<WizardDeviceParameterDescriptor>> deviceParameterDescriptors)
            {
            // PageId, Filename and PageType are taken from the caller unchanged; both wizard pages
            // here pass WizardPageType.FlashControl.
            var wizardAppletDescription = new WizardAppletDescriptor
                {
                    PageId = pageId,
                    Filename = flashFilename,
                    PageType = pageType
                };
            foreach (List<WizardDeviceParameterDescriptor> deviceParameterDescriptor in deviceParameterDescriptors)
                {
                wizardAppletDescription.DeviceParametersDescription.AddRange(deviceParameterDescriptor);
                }
            return wizardAppletDescription;
            }

        /// <summary>
        /// common level 2 for sensor on or off.
        /// </summary>
        /// <returns></returns>
        private Level2Descriptor CreateLevel2DescriptorForWizardPage1_SensorOn()
            {
            // A new level 2 is built on every call, and the sensor-off builder relies on this to
            // edit its own copy. The visibility dependency list is built with operating mode first
            // and sensor mode second, and the sensor-off builder removes that second position by
            // index.
            Level2Descriptor level2DescriptorForSpeedControl =
                    CreateLevel2Description("DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_WIZARD_PAGE1");

            // Three operating mode resource keys are given as possible values; the sensor mode
            // dependency below accepts only the ON key.
            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorOperatingMode = CreateDependentGuiParameter(
                        "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_TEXT", new List<string> { "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_PD", "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_CIRCULATION", "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_WATERSUPPLY" });

            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorSensorMode = CreateDependentGuiParameter(
                "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_TEXT", new List<string> { "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_ON" });

            level2DescriptorForSpeedControl.VisibilityDescription = CreateVisbilityDescription(new List<DependencyGuiParameterDescriptor>(){dependencyGuiParameterDescriptorOperatingMode, dependencyGuiParameterDescriptorSensorMode});

            // The seven overview parameters feed both the flash wizard and the tabbed view below,
            // so both applets hold the same descriptor objects.
            List<WizardDeviceParameterDescriptor> tabOverviewParameters = CreateParameters(new List<int> { 16404, 16406, 16414, 16416, 16470, 16472, 16388 }, ModuleType.Drive);
            // The flash applet gets the seven overview IDs followed by 17412, 17478 and 17480, ten
            // parameters in all. 17478 is the one the sensor-off variant removes.
            WizardAppletDescriptor wizardAppletDescriptor = CreateFlashAppletDescription("configuresystem", "ConfigureSystemSensorON.swf", WizardPageType.FlashControl,
                                                                                         new List<List<WizardDeviceParameterDescriptor>>()
                                                                                             {
                                                                                                tabOverviewParameters, 
                                                                                                CreateParameters(new List<int> { 17412, 17478, 17480 }, ModuleType.Drive)
                                                                                             });
            // Adds one fixed-text language descriptor to the wizard applet's configuration list.
            // The sensor-off page inherits this entry unchanged.
            wizardAppletDescriptor.AppletConfig.Add(new LanguageDescriptor
            {
                Text = new String("Verlauf"),
                Help = new String("Hilfe Verlauf")
            });

            // The flash wizard must stay at index 0 of AppletLevelDescription and the tabbed view
            // at index 1, because the sensor-off builder casts index 0 to WizardAppletDescriptor.
            level2DescriptorForSpeedControl.AppletLevelDescription.Add(
                CreateAppletLevelDescription(typeof(FlashWizardApplet), wizardAppletDescriptor));
            level2DescriptorForSpeedControl.AppletLevelDescription.Add(
                CreateAppletLevelDescription(typeof(TabbedViewGroupApplet),
                                             CreateTabbedAppletDescriptor(tabOverviewParameters)));
            return level2DescriptorForSpeedControl;
            }

        /// <summary>
        /// common level 2 for sensor off.
        /// </summary>
        /// <returns></returns>
        private Level2Descriptor CreateLevel2DescriptorForWizardPage1_SensorOff()
            {
            // Starts from a freshly built sensor-on page, so the edits below do not touch the
            // sensor-on instance the constructor also attaches.
            Level2Descriptor level2DescriptorForSpeedControl = CreateLevel2DescriptorForWizardPage1_SensorOn();
           
            //remove Sensor ON from visibity
            level2DescriptorForSpeedControl.VisibilityDescription.DependencyGuiParameterDescription.RemoveAt(1);
            // add Sensor OFF
            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorSensorMode = CreateDependentGuiParameter(
                "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_TEXT", new List<string> { "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_OFF" });
            // After RemoveAt(1) and this Add, the list again holds operating mode then sensor
            // mode, now accepting only the OFF key.
            level2DescriptorForSpeedControl.VisibilityDescription.DependencyGuiParameterDescription.Add(dependencyGuiParameterDescriptorSensorMode);

            //change flash
            ((WizardAppletDescriptor)level2DescriptorForSpeedControl.AppletLevelDescription[0].ConfigurationDescription).Filename =
                "ConfigureSystemSensorOFF.swf";
            // Removes 17478 from the flash applet's list, leaving nine parameters. The tabbed view
            // at index 1 never held 17478, so it keeps its seven.
            DeleteParameterFromParameterList(((WizardAppletDescriptor)level2DescriptorForSpeedControl.AppletLevelDescription[0].ConfigurationDescription).DeviceParametersDescription, 17478); //ID_17478
            return level2DescriptorForSpeedControl;
            }

      
        /// <summary>
        /// Builds the PI page with the same visibility dependencies as sensor-on page 1 (three
        /// operating modes, sensor ON). Its own parameter sets are split between a flash wizard and
        /// a tabbed view.
        /// </summary>
        private Level2Descriptor CreateLevelDescriptorForWizardPage2()
            {
            Level2Descriptor level2DescriptorForPiController = CreateLevel2Description("DRASATOR.DTMLib|Resource|TEXT_LEVEL2_DESCRIPTION_WIZARD_PAGE2");

            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorOperatingMode = CreateDependentGuiParameter(
                        "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_TEXT", new List<string> { "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_PD", "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_CIRCULATION", "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_OPERATING_MODE_WATERSUPPLY" });

            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorSensorMode = CreateDependentGuiParameter(
                "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_TEXT", new List<string> { "DRASATOR.DTMLib|Resource|TEXT_GUIPARAM_SENSOR_MODE_ON" });

            level2DescriptorForPiController.VisibilityDescription = CreateVisbilityDescription(new List<DependencyGuiParameterDescriptor>(){dependencyGuiParameterDescriptorOperatingMode, dependencyGuiParameterDescriptorSensorMode});

            // tabOverviewParameters and alarmsParameters go to both applets.
            // speedControlParameters go only to the flash wizard, and tab1Parameters only to the
            // tabbed view.
            List<WizardDeviceParameterDescriptor> tabOverviewParameters = CreateParameters(new List<int> { 16626, 16628 }, ModuleType.Drive);
            // This parameter is typed EnumParameter; all other wizard parameters here use the
            // default NormalParameter type.
            List<WizardDeviceParameterDescriptor> alarmsParameters = CreateParameters(new List<int> { 16634 }, ModuleType.Drive, WizardParameterType.EnumParameter);
            List<WizardDeviceParameterDescriptor> speedControlParameters = CreateParameters(new List<int> { 17412, 17480 }, ModuleType.Drive);
            List<WizardDeviceParameterDescriptor> tab1Parameters = CreateParameters(new List<int> { 16624, 16630, 16632, 16642 }, ModuleType.Drive);

            // The flash wizard receives 16626, 16628, 16634, 17412, 17480, in that order.
            WizardAppletDescriptor wizardAppletDescriptor = CreateFlashAppletDescription("pi", "PIMode.swf", WizardPageType.FlashControl,
                                                                                         new List<List<WizardDeviceParameterDescriptor>>()
                                                                                             {
                                                                                                tabOverviewParameters, 
                                                                                                alarmsParameters, 
                                                                                                speedControlParameters
                                                                                             });

            level2DescriptorForPiController.AppletLevelDescription.Add(
                CreateAppletLevelDescription(typeof(FlashWizardApplet), wizardAppletDescriptor));
            // The tabbed view flattens three lists into one group of seven parameters: 16626,
            // 16628, 16634, 16624, 16630, 16632, 16642.
            level2DescriptorForPiController.AppletLevelDescription.Add(CreateAppletLevelDescription(
                typeof(TabbedViewGroupApplet),
                CreateTabbedAppletDescriptor(new List<List<WizardDeviceParameterDescriptor>>()
                                                 {
                                                 tabOverviewParameters, 
                                                 alarmsParameters, 
                                                 tab1Parameters
                                                 })));
            return level2DescriptorForPiController;
            }

        /// <summary>
        /// Resolves the GUI parameter for the resource ID through
        /// GuiDescriptor.GetGuiParameterDescriptor against GuiParametersDescription, then attaches
        /// the accepted values. A null or empty possibleValues adds nothing to PossibleValues;
        /// every caller in this class passes at least one value.
        /// </summary>
        private DependencyGuiParameterDescriptor CreateDependentGuiParameter(string resourceIdGuiParam, List<string> possibleValues)
            {

            DependencyGuiParameterDescriptor dependencyGuiParameterDescriptorSensorMode = new DependencyGuiParameterDescriptor();
            dependencyGuiParameterDescriptorSensorMode.GuiParameterDescription = DRASATOR.Dtm2Gui.Description.PD.GuiParams.GuiDescriptor.GetGuiParameterDescriptor
                (GuiParametersDescription, resourceIdGuiParam);
            if (possibleValues != null && possibleValues.Count > 0)
                {
                dependencyGuiParameterDescriptorSensorMode.PossibleValues.AddRange(possibleValues);
                }
            return dependencyGuiParameterDescriptorSensorMode;
            }

        /// <summary>
        /// Removes only the first descriptor whose InternalId matches. An absent ID does nothing,
        /// and a duplicate ID leaves its later copies in the list.
        /// </summary>
        private void DeleteParameterFromParameterList(List<WizardDeviceParameterDescriptor> deviceParametersDescription, int internalId)
            {
            WizardDeviceParameterDescriptor descriptor = deviceParametersDescription.Find(p => p.InternalId == internalId);
            if (descriptor != null)
                {
                deviceParametersDescription.Remove(descriptor);
                }
            }

        /// <summary>
        /// Create a Tab with group and concat all parameters from lists to this only group
        /// </summary>
        /// <param name="deviceParameterDescriptors"></param>
        /// <returns></returns>
        private TabbedAppletDescriptor CreateTabbedAppletDescriptor(List<List<WizardDeviceParameterDescriptor>> deviceParameterDescriptors)
            {
            TabbedAppletDescriptor tabbedAppletDescriptor = new TabbedAppletDescriptor();
            // A fresh list keeps the concatenation from changing any caller's lists, which are
            // also handed to the flash wizard. For example, lists {A, B} and {C} yield one group
            // A, B, C.
            List<WizardDeviceParameterDescriptor> allParameters = new List<WizardDeviceParameterDescriptor>();
            foreach (List<WizardDeviceParameterDescriptor> deviceParameterDescriptor in deviceParameterDescriptors)
                {
                allParameters.AddRange(deviceParameterDescriptor);
                }
            tabbedAppletDescriptor.TabDescription.Add(CreateTabbedAppletDescriptionForSingleTab(allParameters));
            return tabbedAppletDescriptor;
            }

        /// <summary>
        /// create a tab with only one group for the given parameters
        /// </summary>
        /// <param name="deviceParameterDescriptors"></param>
        /// <returns></returns>
        private TabbedAppletDescriptor CreateTabbedAppletDescriptor(List<WizardDeviceParameterDescriptor> deviceParameterDescriptors)
            {
            // Wraps the single list so both overloads share one flattening path; the sensor-on
            // page uses this form.
            return CreateTabbedAppletDescriptor(new List<List<WizardDeviceParameterDescriptor>>(){deviceParameterDescriptors});
            }

        /// <summary>
        /// Tab and group get empty text and help, so the single-tab view built for the wizard pages
        /// has no captions of its own. The group holds the parameters in the given order.
        /// </summary>
        private TabDescriptor CreateTabbedAppletDescriptionForSingleTab(
            List<WizardDeviceParameterDescriptor> deviceParameterDescriptors)
            {
            TabDescriptor tab1 = new TabDescriptor()
                {
                    LanguageDescription =
                        {
                            Text = new String(string.Empty),
                            Help = new String(string.Empty)
                        }
                };
            GroupDescriptor group1 = new GroupDescriptor()
                {
                    LanguageDescription =
                        {
                            Text = new String(string.Empty),
                            Help = new String(string.Empty)
                        }
                };
            // The group receives the descriptor references themselves, so the same objects also
            // sit in any flash wizard built from the same lists.
            group1.DeviceParametersDescription.AddRange(deviceParameterDescriptors);
            tab1.GroupDescription.Add(group1);

            return tab1;
            }

        /// <summary>
        /// By default a parameter is of NormalParameter type, with no HMI type and no fieldbus module. Only the
        /// module type is required.
        /// </summary>
        private WizardDeviceParameterDescriptor CreateWizardParameterDescription(int internalId, ModuleType moduleType,
                                                                                 WizardParameterType wizardParameterType = WizardParameterType.NormalParameter,
                                                                                 HMIType hmiType = HMIType.None,
                                                                                 FieldbusModuleType fieldbusModuleType = FieldbusModuleType.NoFieldbus)
        {
            // Each call creates its own DeviceTypeDescriptor, so no two parameter descriptors
            // share a device type object, even within one CreateParameters call.
            return new WizardDeviceParameterDescriptor()
                {
                    AssociatedToDeviceType = new DeviceTypeDescriptor()
                        {
                            HmiType = hmiType,
                            ModuleType = moduleType,
                            FieldbusModuleType = fieldbusModuleType
                        },
                    InternalId = internalId,
                    ParameterType = wizardParameterType
                };
        }

        /// <summary>
        /// Produces one descriptor per ID in list order, all with the same module, parameter, HMI
        /// and fieldbus types. An empty ID list yields an empty list, and a repeated ID yields
        /// repeated descriptors. For example, {16634} with EnumParameter gives a single Drive
        /// descriptor of EnumParameter type with HMIType.None and NoFieldbus.
        /// </summary>
        private List<WizardDeviceParameterDescriptor> CreateParameters(List<int> internalIds, ModuleType moduleType,
                                                                       WizardParameterType wizardParameterType = WizardParameterType.NormalParameter,
                                                                       HMIType hmiType = HMIType.None,
                                                                       FieldbusModuleType fieldbusModuleType = FieldbusModuleType.NoFieldbus)
            {
            List<WizardDeviceParameterDescriptor> wizardDeviceParameterDescriptors = new List<WizardDeviceParameterDescriptor>();
            foreach (int internalId in internalIds)
                {
                wizardDeviceParameterDescriptors.Add(CreateWizardParameterDescription(internalId, moduleType, wizardParameterType, hmiType, fieldbusModuleType));
                }
            return wizardDeviceParameterDescriptors;
            }

        #endregion

    }
}
