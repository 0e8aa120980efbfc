/*
 * A Windows Forms dialog lets a user set simulated device values and push them into a parameter
 * data set. The constructor builds and captions the controls from a localised resource set, then
 * takes the parameter manager and its instance data set from the handler it receives.
 * FillOnlineParameterList and FillConfigParameterList look up parameters by id string and store
 * them at fixed slots in two lists. UpdateOnlineParameter and UpdateConfigParameter then read each
 * stored parameter's value from the data set and write the matching control's content into it, so
 * the Fill methods must run first. Event handlers show one to three pump status panels, track the
 * pump count and enable the inlet inputs that fit the chosen inlet mode, while SimGuiErrorList
 * turns the alarm check boxes into failure codes.
 */
#region Using

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using Ixmetia.DTMKit.Localisation;
using System.Windows.Forms;

using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit.DeviceDescription;

#endregion

namespace DRASATOR.DeviceControlsLib.SimulationGUI
{
    /// <summary>
    /// GUI for the Simulation of hardware and OnlineParameter
    /// </summary>
    public class SimulationGUI : Form
    {
        #region variables

        //references
        private DRASATOR.DTMLib.Parameter.Manager mManager;
        /// <summary>
        /// Instance data set taken from the manager in the constructor; every Update method reads a
        /// parameter's value object from it and writes the control content into that object.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.ParameterDataSet mDataSet;
        private Ixmetia.DTMKit.DeviceDescription.Parameters mParamHandler;
        /// <summary>
        /// Holds the result of the most recent GetParameterObject lookup and is overwritten on each
        /// call that finds a manager.
        /// </summary>
        private Ixmetia.DTMKit.DeviceDescription.Parameter mParameter;

        /// <summary>
        /// Online parameters, stored by FillOnlineParameterList at the slots named by mPreNom
        /// through mTanLev (0 to 7) and read back by UpdateOnlineParameter at the same slots.
        /// </summary>
        System.Collections.ArrayList mOnlineParameterList = new System.Collections.ArrayList();
        /// <summary>
        /// Config parameters at slots mNumPum, mWsdMod and mInlSuc (0, 1 and 2), filled by
        /// FillConfigParameterList and read by UpdateConfigParameter.
        /// </summary>
        System.Collections.ArrayList mConfigParameterList = new System.Collections.ArrayList();

        /// <summary>
        /// Built from the localisation manager's current culture name; every caption lookup in the
        /// constructor passes it, so the resource strings come in that language.
        /// </summary>
        CultureInfo mCultureInfo;
        ResourceManager mStringResourceManager;

        /// <summary>
        /// Slot indexes into mOnlineParameterList; mPreNom takes the int default of 0, so the eight
        /// online slots run 0 to 7 in the order the Fill method inserts them.
        /// </summary>
        private int mPreNom;
        private int mPreAct = 1;
        private int mPreSuc = 2;
        private int mSupVal = 3;
        private int mProVal = 4;
        private int mLiqLev = 5;
        private int mTypPum = 6;
        private int mTanLev = 7;
        /// <summary>
        /// Slot indexes into mConfigParameterList; mNumPum defaults to 0, giving slots 0, 1 and 2.
        /// </summary>
        private int mNumPum;
        private int mWsdMod = 1;
        private int mInlSuc = 2;

        // local variables
        private int mNummberOfPumps = 3;
        private System.Windows.Forms.GroupBox mGBoxSuction;
        private System.Windows.Forms.ComboBox mComboBoxInlet;
        private System.Windows.Forms.Label mLblInlet;
        private System.Windows.Forms.ComboBox mComboBoxSupplyValve;
        private System.Windows.Forms.Label mLblSupplyValve;
        /// <summary>
        /// Starts disabled with the text -1 from InitializeComponent; UpdateOnlineParameter passes
        /// this text to SetValue whether or not the box is enabled.
        /// </summary>
        private System.Windows.Forms.TextBox mTBoxLevelPropValve;
        private System.Windows.Forms.Label mLblLevelPropValve;
        /// <summary>
        /// The suction-side text boxes are capped at four characters and start disabled;
        /// UpdateOnlineParameter sends their text as it stands, including when it is empty.
        /// </summary>
        private System.Windows.Forms.TextBox mTBoxTankLevel;
        private System.Windows.Forms.Label mLblTankLevel;
        private System.Windows.Forms.TextBox mTBoxTankHeight;
        private System.Windows.Forms.Label mLblTankLevelHeight;
        private System.Windows.Forms.TextBox mTBoxPressure;
        private System.Windows.Forms.Label mLblPressure;
        /// <summary>
        /// The high and low level alarm boxes start disabled and are enabled by the inlet handler
        /// for the two valve modes; SimGuiErrorList turns each checked one into an inlet level
        /// failure code.
        /// </summary>
        private System.Windows.Forms.CheckBox mCBoxHighLevel;
        private System.Windows.Forms.CheckBox mCBoxLowLevel;
        private System.Windows.Forms.GroupBox mGBoxPressure;
        private System.Windows.Forms.ComboBox mComboBoxWSD;
        private System.Windows.Forms.Label mLblWsdMode;
        private System.Windows.Forms.TextBox mTBoxPressureNominal;
        private System.Windows.Forms.Label mLblPressureNominal;
        private System.Windows.Forms.TextBox mTBoxPressureActual;
        private System.Windows.Forms.Label mLblPressureActual;
        /// <summary>
        /// When checked, SimGuiErrorList adds the current-temperature failure code for this box and
        /// the pressure sensor failure code for the next one.
        /// </summary>
        private System.Windows.Forms.CheckBox mCBoxTemperatureAlarm;
        private System.Windows.Forms.CheckBox mCBoxPressureSensor;
        private System.Windows.Forms.GroupBox mGBoxPumps;
        private System.Windows.Forms.RadioButton mRadioBox1Pump;
        private System.Windows.Forms.RadioButton mRadioBox2Pumps;
        private System.Windows.Forms.RadioButton mRadioBox3Pumps;
        private System.Windows.Forms.ComboBox mComboBoxPumpType;
        /// <summary>
        /// Each pump group box holds four mutually exclusive status buttons for one pump; the
        /// constructor hides all three and DrawPumps shows them according to the pump-count
        /// buttons.
        /// </summary>
        private System.Windows.Forms.GroupBox mGBoxPump1;
        private System.Windows.Forms.RadioButton mRadioBoxPump1Online;
        private System.Windows.Forms.RadioButton mRadioBoxPump1Offline;
        private System.Windows.Forms.RadioButton mRadioBoxPump1ManualOff;
        private System.Windows.Forms.RadioButton mRadioBoxPump1Error;
        private System.Windows.Forms.GroupBox mGBoxPump2;
        private System.Windows.Forms.RadioButton mRadioBoxPump2Online;
        private System.Windows.Forms.RadioButton mRadioBoxPump2Offline;
        private System.Windows.Forms.RadioButton mRadioBoxPump2ManualOff;
        private System.Windows.Forms.RadioButton mRadioBoxPump2Error;
        private System.Windows.Forms.GroupBox mGBoxPump3;
        private System.Windows.Forms.RadioButton mRadioBoxPump3Online;
        private System.Windows.Forms.RadioButton mRadioBoxPump3Offline;
        private System.Windows.Forms.RadioButton mRadioBoxPump3ManualOff;
        private System.Windows.Forms.RadioButton mRadioBoxPump3Error;
        /// <summary>
        /// Clicking this button writes the config parameters through UpdateConfigParameter.
        /// </summary>
        private System.Windows.Forms.Button mBtnUpdateConfigParameter;
        private System.ComponentModel.IContainer components;

        //parameter Descriptions
        private static string mPressureNominal = "3-5-1";
        /// <summary>
        /// Id strings such as this one, together with mPressureNominal above, are handed to
        /// GetParameterObject by the two Fill methods, which store the found parameters in the
        /// lists.
        /// </summary>
        private static string mPressureActual = "1-1-1";
        private static string mPressureSuction = "1-1-4";
        private static string mSupplyValve = "1-1-9.2";    
        private static string mLevelPropValve = "1-1-9.1" ;
        private static string mLiquidLevel = "1-1-5";
        private static string mTypeOfPumps = "3-3-3";
        private static string mTankLevelHeight = "1-1-6";         
        private static string mNumberOfPumpsParameter = "3-3-1";
        private static string mWSDMode = "3-3-4";
        private static string mInletSuctionSide = "3-3-2";

        //error FailureList
        private const int FAIL_INLET_SENSOR_OOR = ( (int) 0x4000002c);
        /// <summary>
        /// Failure codes; SimGuiErrorList adds some of them to the error list when the matching
        /// alarm check box is checked.
        /// </summary>
        private const int FAIL_INLET_SENSOR_NC = ( (int) 0x4000004f);        
        private const int FAIL_RUN_DRY = ( (int) 0x40000003);                     // MA_DRASATOR_Failure_RUNDRY - different description
        private const int FAIL_INLET_LEVEL_CRITICAL = ( (int) 0x4000002e );          
        private const int FAIL_INLET_LEVEL_TOO_LOW = ( (int) 0x4000002f );           
        private const int FAIL_INLET_LEVEL_TOO_HIGH = ( (int) 0x4000002d );          
        private const int FAIL_THERMIC_FILL_VALVE = ( (int) 0x4000002b );            
        
        //pressure
        private const int FAIL_SYSTEM_PRESSURE_SENSOR_OOR = ( (int) 0x40000000 );  
        private const int FAIL_SYSTEM_PRESSURE_SENSOR_NC = ( (int) 0x4000004e);
        private const int FAIL_SYSTEM_UNDERPRESSURE = ( (int) 0x40000001);

        //wsd mod
        private const int FAIL_REFRESHMENT_TANK1 = ( (int) 0x40000006);
        private const int FAIL_REFRESHMENT_TANK2 = ( (int) 0x40000007);
        private const int FAIL_REFRESHMENT_TANK3 = ( (int) 0x40000008);
        private const int FAIL_AVERAGE_TEMP_TOO_HIGH = ( (int) 0x40000009);         // MA_DRASATOR_Failure_WSD_AVERAGE_TEMPERATURE
        private const int FAIL_CURRENT_TEMP_TOO_HIGH = ( (int) 0x4000000a);        // MA_DRASATOR_Failure_WSD_CURRENT_TEMPERATURE
        private const int FAIL_TEMP_SENSOR_OOR = ( (int) 0x40000047);             

        // errorList
        System.Collections.ArrayList mErrorList;
		
        // string variables
        private string mCurrentCulture = "en";
        
        #endregion

        #region Constructor, Init

        /// <summary>
        /// Constructor for the SimulationGUI. Gets the Parameter from the property class 
        /// and assigns them to the member variables
        /// </summary>
        ///<param name="paramHandler">the property handler object</param>
        public SimulationGUI(Ixmetia.DTMKit.DeviceDescription.Parameters paramHandler)
        {
            //setup GUI
            InitializeComponent();
            // InitializeComponent has to run before this point, because every step below sets the
            // Text or Items of controls it creates.
            mCurrentCulture = Ixmetia.DTMKit.Localisation.Manager.Current;
            mCultureInfo = new CultureInfo(mCurrentCulture);
            // Captions come from the resource set named here inside the executing assembly, each
            // looked up with mCultureInfo.
            mStringResourceManager = new ResourceManager("DRASATOR.DeviceControlsLib.Resource", System.Reflection.Assembly.GetExecutingAssembly());

            mParamHandler = paramHandler;

            // get DTMManager (has Propertylist)
            mManager = mParamHandler.Manager as DRASATOR.DTMLib.Parameter.Manager;
            // The data set is fetched once here and kept; all later reads and writes go through
            // this instance.
            mDataSet = mManager.InstanceDataSet;

            //String Declaration
            //Form
            this.Text = mStringResourceManager.GetString( "LBL_SIMGUI_TITLE", mCultureInfo );

            //Suction Inlet
            mGBoxSuction.Text = mStringResourceManager.GetString( "LBL_SIMGUI_GROUP_SUCTION", mCultureInfo );
            // UpdateConfigParameter writes SelectedIndex + 1 for this box, so an item's position
            // sets the value written: picking the third entry (index 2) writes 3.
            mComboBoxInlet.Items.AddRange(
                new object [] { 
                    // order must correspon to UIenum_Mode_InletSuctionPressureSensor
                    mStringResourceManager.GetString( "LBL_SIMGUI_INLET_SWITCH", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_INLET_SENSOR", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_INLET_VALVEONOFF", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_INLET_VALVEPROPARM", mCultureInfo )
                } );
            mComboBoxInlet.Text = mStringResourceManager.GetString( "LBL_SIMGUI_INLET_SWITCH", mCultureInfo );
            mLblInlet.Text = mStringResourceManager.GetString( "LBL_SIMGUI_INLET", mCultureInfo );
            
            // order must correspon to UIenum_OnOff
            mComboBoxSupplyValve.Items.AddRange( 
                new object [] { 
                    mStringResourceManager.GetString( "LBL_SIMGUI_SUPPLYVALVE_OPEN", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_SUPPLYVALVE_CLOSED", mCultureInfo )
                });

            // UpdateOnlineParameter writes this box's SelectedIndex without adding one, so the
            // open entry at index 0 writes 0 and the closed entry writes 1.
            mComboBoxSupplyValve.Text = mStringResourceManager.GetString( "LBL_SIMGUI_SUPPLYVALVE_OPEN", mCultureInfo );
            mLblSupplyValve.Text = mStringResourceManager.GetString( "LBL_SIMGUI_SUPPLYVALVE", mCultureInfo );
            mLblLevelPropValve.Text = mStringResourceManager.GetString( "LBL_SIMGUI_LEVELPROPVALVE", mCultureInfo );
            mLblTankLevel.Text = mStringResourceManager.GetString( "LBL_SIMGUI_LIQUIDLEVEL", mCultureInfo );
            mLblTankLevelHeight.Text = mStringResourceManager.GetString( "LBL_SIMGUI_LEVELHEIGHT", mCultureInfo );
            mLblPressure.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PRESSURE", mCultureInfo );
            mCBoxHighLevel.Text = mStringResourceManager.GetString( "LBL_SIMGUI_ALARM_HIGHLEVEL", mCultureInfo );
            mCBoxLowLevel.Text = mStringResourceManager.GetString( "LBL_SIMGUI_ALARM_LOWLEVEL", mCultureInfo );
            
            mGBoxPressure.Text = mStringResourceManager.GetString( "LBL_SIMGUI_GROUP_PRESSURE", mCultureInfo );
            // UpdateConfigParameter writes SelectedIndex + 1 for this box, so the off entry at
            // index 0 writes 1 and the last of the eight entries writes 8.
            mComboBoxWSD.Items.AddRange( new object [] { 
                //order must correspon to config enum UIenum_Mode_WSD
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_OFF", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK1", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK2", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK3", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK1_TEMP", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK2_TEMP", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TANK3_TEMP", mCultureInfo ),
                mStringResourceManager.GetString( "LBL_SIMGUI_WSD_TEMP", mCultureInfo )
            });

            mComboBoxWSD.Text = mStringResourceManager.GetString( "LBL_SIMGUI_WSD_OFF", mCultureInfo );
            mLblWsdMode.Text = mStringResourceManager.GetString( "LBL_SIMGUI_WSDMODE", mCultureInfo );
            mLblPressureNominal.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PRESSURENOMINAL", mCultureInfo );
            mLblPressureActual.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PRESSUREACTUAL", mCultureInfo );
            mCBoxTemperatureAlarm.Text = mStringResourceManager.GetString( "LBL_SIMGUI_ALARM_TEMPERATURE", mCultureInfo );
            // This box reuses the inlet sensor caption; SimGuiErrorList maps it to the pressure
            // sensor failure code.
            mCBoxPressureSensor.Text = mStringResourceManager.GetString( "LBL_SIMGUI_INLET_SENSOR", mCultureInfo );
            
            mGBoxPumps.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG", mCultureInfo );
            mRadioBox1Pump.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP1_RADIOBOX", mCultureInfo );
            mRadioBox2Pumps.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP2_RADIOBOX", mCultureInfo );
            mRadioBox3Pumps.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP3_RADIOBOX", mCultureInfo );

            //order must correspon to config enum  KSBCGS_TypeOfPumps_Multiple
            mComboBoxPumpType.Items.AddRange( 
                new object [] { 
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_FIXEDSPEED", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_ONEJOCKEY", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_TWOJOCKEY", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_VFDCHANGOVER", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_VFDFIXEDONE", mCultureInfo ),
                    mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_VFDFIXEDALL", mCultureInfo )
                });
            // UpdateOnlineParameter writes SelectedIndex + 1 for the pump type, so the first of
            // the six entries writes 1 and the sixth writes 6.
            mComboBoxPumpType.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_CONFIG_FIXEDSPEED", mCultureInfo );

            mGBoxPump1.Text = mStringResourceManager.GetString( "LBL_SIMGUI_GROUP_PUMP1", mCultureInfo );
            mRadioBoxPump1Online.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ONLINE", mCultureInfo );
            mRadioBoxPump1Offline.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_OFFLINE", mCultureInfo );
            mRadioBoxPump1ManualOff.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_MANUALOFF", mCultureInfo );
            mRadioBoxPump1Error.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ERROR", mCultureInfo );
            
            mGBoxPump2.Text = mStringResourceManager.GetString( "LBL_SIMGUI_GROUP_PUMP2", mCultureInfo );
            mRadioBoxPump2Online.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ONLINE", mCultureInfo );
            mRadioBoxPump2Offline.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_OFFLINE", mCultureInfo );
            mRadioBoxPump2ManualOff.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_MANUALOFF", mCultureInfo );
            mRadioBoxPump2Error.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ERROR", mCultureInfo );
            
            mGBoxPump3.Text = mStringResourceManager.GetString( "LBL_SIMGUI_GROUP_PUMP3", mCultureInfo );
            mRadioBoxPump3Online.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ONLINE", mCultureInfo );
            mRadioBoxPump3Offline.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_OFFLINE", mCultureInfo );
            mRadioBoxPump3ManualOff.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_MANUALOFF", mCultureInfo );
            mRadioBoxPump3Error.Text = mStringResourceManager.GetString( "LBL_SIMGUI_PUMP_ERROR", mCultureInfo );
            
            mBtnUpdateConfigParameter.Text = mStringResourceManager.GetString( "LBL_SIMGUI_UPDATEBUTTON", mCultureInfo );
            
            // The pump panels stay hidden until a pump-count radio button raises CheckedChanged
            // and DrawPumps runs.
            mGBoxPump1.Hide();
            mGBoxPump2.Hide();
            mGBoxPump3.Hide();

            //init errorlist
            mErrorList = new ArrayList();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base call then disposes the form
            // and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.mGBoxSuction = new System.Windows.Forms.GroupBox();
            this.mComboBoxInlet = new System.Windows.Forms.ComboBox();
            this.mLblInlet = new System.Windows.Forms.Label();
            this.mComboBoxSupplyValve = new System.Windows.Forms.ComboBox();
            this.mLblSupplyValve = new System.Windows.Forms.Label();
            this.mTBoxLevelPropValve = new System.Windows.Forms.TextBox();
            this.mLblLevelPropValve = new System.Windows.Forms.Label();
            this.mTBoxTankLevel = new System.Windows.Forms.TextBox();
            this.mLblTankLevel = new System.Windows.Forms.Label();
            this.mTBoxTankHeight = new System.Windows.Forms.TextBox();
            this.mLblTankLevelHeight = new System.Windows.Forms.Label();
            this.mTBoxPressure = new System.Windows.Forms.TextBox();
            this.mLblPressure = new System.Windows.Forms.Label();
            this.mCBoxHighLevel = new System.Windows.Forms.CheckBox();
            this.mCBoxLowLevel = new System.Windows.Forms.CheckBox();
            this.mGBoxPressure = new System.Windows.Forms.GroupBox();
            this.mComboBoxWSD = new System.Windows.Forms.ComboBox();
            this.mLblWsdMode = new System.Windows.Forms.Label();
            this.mTBoxPressureNominal = new System.Windows.Forms.TextBox();
            this.mLblPressureNominal = new System.Windows.Forms.Label();
            this.mTBoxPressureActual = new System.Windows.Forms.TextBox();
            this.mLblPressureActual = new System.Windows.Forms.Label();
            this.mCBoxTemperatureAlarm = new System.Windows.Forms.CheckBox();
            this.mCBoxPressureSensor = new System.Windows.Forms.CheckBox();
            this.mGBoxPumps = new System.Windows.Forms.GroupBox();
            this.mRadioBox1Pump = new System.Windows.Forms.RadioButton();
            this.mRadioBox2Pumps = new System.Windows.Forms.RadioButton();
            this.mRadioBox3Pumps = new System.Windows.Forms.RadioButton();
            this.mComboBoxPumpType = new System.Windows.Forms.ComboBox();
            this.mGBoxPump1 = new System.Windows.Forms.GroupBox();
            this.mRadioBoxPump1Online = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump1Error = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump1ManualOff = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump1Offline = new System.Windows.Forms.RadioButton();
            this.mGBoxPump2 = new System.Windows.Forms.GroupBox();
            this.mRadioBoxPump2Online = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump2Error = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump2ManualOff = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump2Offline = new System.Windows.Forms.RadioButton();
            this.mGBoxPump3 = new System.Windows.Forms.GroupBox();
            this.mRadioBoxPump3Online = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump3Error = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump3ManualOff = new System.Windows.Forms.RadioButton();
            this.mRadioBoxPump3Offline = new System.Windows.Forms.RadioButton();
            this.mBtnUpdateConfigParameter = new System.Windows.Forms.Button();
            this.mGBoxSuction.SuspendLayout();
            this.mGBoxPressure.SuspendLayout();
            this.mGBoxPumps.SuspendLayout();
            this.mGBoxPump1.SuspendLayout();
            this.mGBoxPump2.SuspendLayout();
            this.mGBoxPump3.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGBoxSuction
            // 
            this.mGBoxSuction.Controls.Add( this.mComboBoxInlet );
            this.mGBoxSuction.Controls.Add( this.mLblInlet );
            this.mGBoxSuction.Controls.Add( this.mComboBoxSupplyValve );
            this.mGBoxSuction.Controls.Add( this.mLblSupplyValve );
            this.mGBoxSuction.Controls.Add( this.mTBoxLevelPropValve );
            this.mGBoxSuction.Controls.Add( this.mLblLevelPropValve );
            this.mGBoxSuction.Controls.Add( this.mTBoxTankLevel );
            this.mGBoxSuction.Controls.Add( this.mLblTankLevel );
            this.mGBoxSuction.Controls.Add( this.mTBoxTankHeight );
            this.mGBoxSuction.Controls.Add( this.mLblTankLevelHeight );
            this.mGBoxSuction.Controls.Add( this.mTBoxPressure );
            this.mGBoxSuction.Controls.Add( this.mLblPressure );
            this.mGBoxSuction.Controls.Add( this.mCBoxHighLevel );
            this.mGBoxSuction.Controls.Add( this.mCBoxLowLevel );
            this.mGBoxSuction.Location = new System.Drawing.Point( 12, 12 );
            this.mGBoxSuction.Name = "mGBoxSuction";
            this.mGBoxSuction.Size = new System.Drawing.Size( 229, 223 );
            this.mGBoxSuction.TabIndex = 12;
            this.mGBoxSuction.TabStop = false;
            // 
            // mComboBoxInlet
            // 
            this.mComboBoxInlet.ForeColor = System.Drawing.Color.Firebrick;
            this.mComboBoxInlet.Location = new System.Drawing.Point( 6, 19 );
            this.mComboBoxInlet.Name = "mComboBoxInlet";
            this.mComboBoxInlet.Size = new System.Drawing.Size( 109, 21 );
            this.mComboBoxInlet.TabIndex = 15;
            this.mComboBoxInlet.SelectedIndexChanged += new System.EventHandler( this.Inlet332_SelectedIndexChanged );
            // 
            // mLblInlet
            // 
            this.mLblInlet.AutoSize = true;
            this.mLblInlet.ForeColor = System.Drawing.Color.Firebrick;
            this.mLblInlet.Location = new System.Drawing.Point( 124, 22 );
            this.mLblInlet.Name = "mLblInlet";
            this.mLblInlet.Size = new System.Drawing.Size( 0, 13 );
            this.mLblInlet.TabIndex = 16;
            // 
            // mComboBoxSupplyValve
            // 
            this.mComboBoxSupplyValve.Enabled = false;
            this.mComboBoxSupplyValve.Location = new System.Drawing.Point( 6, 45 );
            this.mComboBoxSupplyValve.Name = "mComboBoxSupplyValve";
            this.mComboBoxSupplyValve.Size = new System.Drawing.Size( 109, 21 );
            this.mComboBoxSupplyValve.TabIndex = 14;
            // 
            // mLblSupplyValve
            // 
            this.mLblSupplyValve.AutoSize = true;
            this.mLblSupplyValve.Location = new System.Drawing.Point( 124, 48 );
            this.mLblSupplyValve.Name = "mLblSupplyValve";
            this.mLblSupplyValve.Size = new System.Drawing.Size( 0, 13 );
            this.mLblSupplyValve.TabIndex = 13;
            // 
            // mTBoxLevelPropValve
            // 
            this.mTBoxLevelPropValve.Enabled = false;
            this.mTBoxLevelPropValve.Location = new System.Drawing.Point( 6, 72 );
            this.mTBoxLevelPropValve.MaxLength = 4;
            this.mTBoxLevelPropValve.Name = "mTBoxLevelPropValve";
            this.mTBoxLevelPropValve.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxLevelPropValve.TabIndex = 19;
            this.mTBoxLevelPropValve.Text = "-1";
            // 
            // mLblLevelPropValve
            // 
            this.mLblLevelPropValve.AutoSize = true;
            this.mLblLevelPropValve.Location = new System.Drawing.Point( 124, 75 );
            this.mLblLevelPropValve.Name = "mLblLevelPropValve";
            this.mLblLevelPropValve.Size = new System.Drawing.Size( 0, 13 );
            this.mLblLevelPropValve.TabIndex = 20;
            // 
            // mTBoxTankLevel
            // 
            this.mTBoxTankLevel.Enabled = false;
            this.mTBoxTankLevel.Location = new System.Drawing.Point( 6, 98 );
            this.mTBoxTankLevel.MaxLength = 4;
            this.mTBoxTankLevel.Name = "mTBoxTankLevel";
            this.mTBoxTankLevel.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxTankLevel.TabIndex = 4;
            // 
            // mLblTankLevel
            // 
            this.mLblTankLevel.AutoSize = true;
            this.mLblTankLevel.Location = new System.Drawing.Point( 124, 101 );
            this.mLblTankLevel.Name = "mLblTankLevel";
            this.mLblTankLevel.Size = new System.Drawing.Size( 0, 13 );
            this.mLblTankLevel.TabIndex = 5;
            // 
            // mTBoxTankHeight
            // 
            this.mTBoxTankHeight.Enabled = false;
            this.mTBoxTankHeight.Location = new System.Drawing.Point( 6, 124 );
            this.mTBoxTankHeight.MaxLength = 4;
            this.mTBoxTankHeight.Name = "mTBoxTankHeight";
            this.mTBoxTankHeight.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxTankHeight.TabIndex = 17;
            // 
            // mLblTankLevelHeight
            // 
            this.mLblTankLevelHeight.AutoSize = true;
            this.mLblTankLevelHeight.Location = new System.Drawing.Point( 124, 127 );
            this.mLblTankLevelHeight.Name = "mLblTankLevelHeight";
            this.mLblTankLevelHeight.Size = new System.Drawing.Size( 0, 13 );
            this.mLblTankLevelHeight.TabIndex = 18;
            // 
            // mTBoxPressure
            // 
            this.mTBoxPressure.Enabled = false;
            this.mTBoxPressure.Location = new System.Drawing.Point( 6, 150 );
            this.mTBoxPressure.MaxLength = 4;
            this.mTBoxPressure.Name = "mTBoxPressure";
            this.mTBoxPressure.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxPressure.TabIndex = 6;
            // 
            // mLblPressure
            // 
            this.mLblPressure.AutoSize = true;
            this.mLblPressure.Location = new System.Drawing.Point( 124, 153 );
            this.mLblPressure.Name = "mLblPressure";
            this.mLblPressure.Size = new System.Drawing.Size( 0, 13 );
            this.mLblPressure.TabIndex = 7;
            // 
            // mCBoxHighLevel
            // 
            this.mCBoxHighLevel.Enabled = false;
            this.mCBoxHighLevel.Location = new System.Drawing.Point( 6, 176 );
            this.mCBoxHighLevel.Name = "mCBoxHighLevel";
            this.mCBoxHighLevel.Size = new System.Drawing.Size( 162, 17 );
            this.mCBoxHighLevel.TabIndex = 8;
            // 
            // mCBoxLowLevel
            // 
            this.mCBoxLowLevel.Enabled = false;
            this.mCBoxLowLevel.Location = new System.Drawing.Point( 6, 199 );
            this.mCBoxLowLevel.Name = "mCBoxLowLevel";
            this.mCBoxLowLevel.Size = new System.Drawing.Size( 160, 17 );
            this.mCBoxLowLevel.TabIndex = 9;
            // 
            // mGBoxPressure
            // 
            this.mGBoxPressure.Controls.Add( this.mComboBoxWSD );
            this.mGBoxPressure.Controls.Add( this.mLblWsdMode );
            this.mGBoxPressure.Controls.Add( this.mTBoxPressureNominal );
            this.mGBoxPressure.Controls.Add( this.mLblPressureNominal );
            this.mGBoxPressure.Controls.Add( this.mTBoxPressureActual );
            this.mGBoxPressure.Controls.Add( this.mLblPressureActual );
            this.mGBoxPressure.Controls.Add( this.mCBoxTemperatureAlarm );
            this.mGBoxPressure.Controls.Add( this.mCBoxPressureSensor );
            this.mGBoxPressure.Location = new System.Drawing.Point( 247, 12 );
            this.mGBoxPressure.Name = "mGBoxPressure";
            this.mGBoxPressure.Size = new System.Drawing.Size( 200, 223 );
            this.mGBoxPressure.TabIndex = 14;
            this.mGBoxPressure.TabStop = false;
            // 
            // mComboBoxWSD
            // 
            this.mComboBoxWSD.ForeColor = System.Drawing.Color.Firebrick;
            this.mComboBoxWSD.Location = new System.Drawing.Point( 6, 19 );
            this.mComboBoxWSD.Name = "mComboBoxWSD";
            this.mComboBoxWSD.Size = new System.Drawing.Size( 106, 21 );
            this.mComboBoxWSD.TabIndex = 21;
            // 
            // mLblWsdMode
            // 
            this.mLblWsdMode.ForeColor = System.Drawing.Color.Firebrick;
            this.mLblWsdMode.Location = new System.Drawing.Point( 115, 22 );
            this.mLblWsdMode.Name = "mLblWsdMode";
            this.mLblWsdMode.Size = new System.Drawing.Size( 79, 13 );
            this.mLblWsdMode.TabIndex = 22;
            // 
            // mTBoxPressureNominal
            // 
            this.mTBoxPressureNominal.Location = new System.Drawing.Point( 6, 45 );
            this.mTBoxPressureNominal.MaxLength = 4;
            this.mTBoxPressureNominal.Name = "mTBoxPressureNominal";
            this.mTBoxPressureNominal.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxPressureNominal.TabIndex = 16;
            // 
            // mLblPressureNominal
            // 
            this.mLblPressureNominal.Location = new System.Drawing.Point( 90, 48 );
            this.mLblPressureNominal.Name = "mLblPressureNominal";
            this.mLblPressureNominal.Size = new System.Drawing.Size( 100, 13 );
            this.mLblPressureNominal.TabIndex = 17;
            // 
            // mTBoxPressureActual
            // 
            this.mTBoxPressureActual.Location = new System.Drawing.Point( 6, 72 );
            this.mTBoxPressureActual.MaxLength = 4;
            this.mTBoxPressureActual.Name = "mTBoxPressureActual";
            this.mTBoxPressureActual.Size = new System.Drawing.Size( 50, 20 );
            this.mTBoxPressureActual.TabIndex = 18;
            // 
            // mLblPressureActual
            // 
            this.mLblPressureActual.Location = new System.Drawing.Point( 90, 75 );
            this.mLblPressureActual.Name = "mLblPressureActual";
            this.mLblPressureActual.Size = new System.Drawing.Size( 97, 13 );
            this.mLblPressureActual.TabIndex = 19;
            // 
            // mCBoxTemperatureAlarm
            // 
            this.mCBoxTemperatureAlarm.Location = new System.Drawing.Point( 6, 101 );
            this.mCBoxTemperatureAlarm.Name = "mCBoxTemperatureAlarm";
            this.mCBoxTemperatureAlarm.Size = new System.Drawing.Size( 171, 17 );
            this.mCBoxTemperatureAlarm.TabIndex = 20;
            // 
            // mCBoxPressureSensor
            // 
            this.mCBoxPressureSensor.Location = new System.Drawing.Point( 6, 127 );
            this.mCBoxPressureSensor.Name = "mCBoxPressureSensor";
            this.mCBoxPressureSensor.Size = new System.Drawing.Size( 158, 17 );
            this.mCBoxPressureSensor.TabIndex = 15;
            // 
            // mGBoxPumps
            // 
            this.mGBoxPumps.Controls.Add( this.mRadioBox1Pump );
            this.mGBoxPumps.Controls.Add( this.mRadioBox2Pumps );
            this.mGBoxPumps.Controls.Add( this.mRadioBox3Pumps );
            this.mGBoxPumps.Controls.Add( this.mComboBoxPumpType );
            this.mGBoxPumps.Location = new System.Drawing.Point( 453, 12 );
            this.mGBoxPumps.Name = "mGBoxPumps";
            this.mGBoxPumps.Size = new System.Drawing.Size( 279, 76 );
            this.mGBoxPumps.TabIndex = 15;
            this.mGBoxPumps.TabStop = false;
            // 
            // mRadioBox1Pump
            // 
            this.mRadioBox1Pump.ForeColor = System.Drawing.Color.Firebrick;
            this.mRadioBox1Pump.Location = new System.Drawing.Point( 19, 20 );
            this.mRadioBox1Pump.Name = "mRadioBox1Pump";
            this.mRadioBox1Pump.Size = new System.Drawing.Size( 61, 17 );
            this.mRadioBox1Pump.TabIndex = 0;
            this.mRadioBox1Pump.CheckedChanged += new System.EventHandler( this.mRadioBox1Pump_CheckedChanged );
            // 
            // mRadioBox2Pumps
            // 
            this.mRadioBox2Pumps.ForeColor = System.Drawing.Color.Firebrick;
            this.mRadioBox2Pumps.Location = new System.Drawing.Point( 106, 20 );
            this.mRadioBox2Pumps.Name = "mRadioBox2Pumps";
            this.mRadioBox2Pumps.Size = new System.Drawing.Size( 71, 17 );
            this.mRadioBox2Pumps.TabIndex = 1;
            this.mRadioBox2Pumps.CheckedChanged += new System.EventHandler( this.mRadioBox2Pumps_CheckedChanged );
            // 
            // mRadioBox3Pumps
            // 
            this.mRadioBox3Pumps.ForeColor = System.Drawing.Color.Firebrick;
            this.mRadioBox3Pumps.Location = new System.Drawing.Point( 199, 19 );
            this.mRadioBox3Pumps.Name = "mRadioBox3Pumps";
            this.mRadioBox3Pumps.Size = new System.Drawing.Size( 76, 18 );
            this.mRadioBox3Pumps.TabIndex = 2;
            this.mRadioBox3Pumps.CheckedChanged += new System.EventHandler( this.mRadioBox3Pumps_CheckedChanged );
            // 
            // mComboBoxPumpType
            // 
            this.mComboBoxPumpType.ForeColor = System.Drawing.SystemColors.WindowText;
            this.mComboBoxPumpType.Location = new System.Drawing.Point( 19, 46 );
            this.mComboBoxPumpType.Name = "mComboBoxPumpType";
            this.mComboBoxPumpType.Size = new System.Drawing.Size( 218, 21 );
            this.mComboBoxPumpType.TabIndex = 19;
            // 
            // mGBoxPump1
            // 
            this.mGBoxPump1.Controls.Add( this.mRadioBoxPump1Online );
            this.mGBoxPump1.Controls.Add( this.mRadioBoxPump1Error );
            this.mGBoxPump1.Controls.Add( this.mRadioBoxPump1ManualOff );
            this.mGBoxPump1.Controls.Add( this.mRadioBoxPump1Offline );
            this.mGBoxPump1.Location = new System.Drawing.Point( 453, 94 );
            this.mGBoxPump1.Name = "mGBoxPump1";
            this.mGBoxPump1.Size = new System.Drawing.Size( 89, 141 );
            this.mGBoxPump1.TabIndex = 13;
            this.mGBoxPump1.TabStop = false;
            // 
            // mRadioBoxPump1Online
            // 
            this.mRadioBoxPump1Online.Checked = true;
            this.mRadioBoxPump1Online.Location = new System.Drawing.Point( 6, 24 );
            this.mRadioBoxPump1Online.Name = "mRadioBoxPump1Online";
            this.mRadioBoxPump1Online.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump1Online.TabIndex = 19;
            this.mRadioBoxPump1Online.TabStop = true;
            // 
            // mRadioBoxPump1Error
            // 
            this.mRadioBoxPump1Error.Location = new System.Drawing.Point( 6, 94 );
            this.mRadioBoxPump1Error.Name = "mRadioBoxPump1Error";
            this.mRadioBoxPump1Error.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump1Error.TabIndex = 18;
            // 
            // mRadioBoxPump1ManualOff
            // 
            this.mRadioBoxPump1ManualOff.Location = new System.Drawing.Point( 6, 71 );
            this.mRadioBoxPump1ManualOff.Name = "mRadioBoxPump1ManualOff";
            this.mRadioBoxPump1ManualOff.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump1ManualOff.TabIndex = 17;
            // 
            // mRadioBoxPump1Offline
            // 
            this.mRadioBoxPump1Offline.Location = new System.Drawing.Point( 6, 47 );
            this.mRadioBoxPump1Offline.Name = "mRadioBoxPump1Offline";
            this.mRadioBoxPump1Offline.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump1Offline.TabIndex = 16;
            // 
            // mGBoxPump2
            // 
            this.mGBoxPump2.Controls.Add( this.mRadioBoxPump2Online );
            this.mGBoxPump2.Controls.Add( this.mRadioBoxPump2Error );
            this.mGBoxPump2.Controls.Add( this.mRadioBoxPump2ManualOff );
            this.mGBoxPump2.Controls.Add( this.mRadioBoxPump2Offline );
            this.mGBoxPump2.Location = new System.Drawing.Point( 548, 94 );
            this.mGBoxPump2.Name = "mGBoxPump2";
            this.mGBoxPump2.Size = new System.Drawing.Size( 89, 141 );
            this.mGBoxPump2.TabIndex = 16;
            this.mGBoxPump2.TabStop = false;
            // 
            // mRadioBoxPump2Online
            // 
            this.mRadioBoxPump2Online.Checked = true;
            this.mRadioBoxPump2Online.Location = new System.Drawing.Point( 6, 24 );
            this.mRadioBoxPump2Online.Name = "mRadioBoxPump2Online";
            this.mRadioBoxPump2Online.Size = new System.Drawing.Size( 76, 17 );
            this.mRadioBoxPump2Online.TabIndex = 24;
            this.mRadioBoxPump2Online.TabStop = true;
            // 
            // mRadioBoxPump2Error
            // 
            this.mRadioBoxPump2Error.Location = new System.Drawing.Point( 6, 94 );
            this.mRadioBoxPump2Error.Name = "mRadioBoxPump2Error";
            this.mRadioBoxPump2Error.Size = new System.Drawing.Size( 76, 17 );
            this.mRadioBoxPump2Error.TabIndex = 23;
            // 
            // mRadioBoxPump2ManualOff
            // 
            this.mRadioBoxPump2ManualOff.Location = new System.Drawing.Point( 6, 71 );
            this.mRadioBoxPump2ManualOff.Name = "mRadioBoxPump2ManualOff";
            this.mRadioBoxPump2ManualOff.Size = new System.Drawing.Size( 76, 17 );
            this.mRadioBoxPump2ManualOff.TabIndex = 22;
            // 
            // mRadioBoxPump2Offline
            // 
            this.mRadioBoxPump2Offline.Location = new System.Drawing.Point( 6, 47 );
            this.mRadioBoxPump2Offline.Name = "mRadioBoxPump2Offline";
            this.mRadioBoxPump2Offline.Size = new System.Drawing.Size( 76, 17 );
            this.mRadioBoxPump2Offline.TabIndex = 21;
            // 
            // mGBoxPump3
            // 
            this.mGBoxPump3.Controls.Add( this.mRadioBoxPump3Online );
            this.mGBoxPump3.Controls.Add( this.mRadioBoxPump3Error );
            this.mGBoxPump3.Controls.Add( this.mRadioBoxPump3ManualOff );
            this.mGBoxPump3.Controls.Add( this.mRadioBoxPump3Offline );
            this.mGBoxPump3.Location = new System.Drawing.Point( 643, 94 );
            this.mGBoxPump3.Name = "mGBoxPump3";
            this.mGBoxPump3.Size = new System.Drawing.Size( 89, 141 );
            this.mGBoxPump3.TabIndex = 17;
            this.mGBoxPump3.TabStop = false;
            // 
            // mRadioBoxPump3Online
            // 
            this.mRadioBoxPump3Online.Checked = true;
            this.mRadioBoxPump3Online.Location = new System.Drawing.Point( 6, 24 );
            this.mRadioBoxPump3Online.Name = "mRadioBoxPump3Online";
            this.mRadioBoxPump3Online.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump3Online.TabIndex = 25;
            this.mRadioBoxPump3Online.TabStop = true;
            // 
            // mRadioBoxPump3Error
            // 
            this.mRadioBoxPump3Error.Location = new System.Drawing.Point( 6, 93 );
            this.mRadioBoxPump3Error.Name = "mRadioBoxPump3Error";
            this.mRadioBoxPump3Error.Size = new System.Drawing.Size( 77, 19 );
            this.mRadioBoxPump3Error.TabIndex = 24;
            // 
            // mRadioBoxPump3ManualOff
            // 
            this.mRadioBoxPump3ManualOff.Location = new System.Drawing.Point( 6, 71 );
            this.mRadioBoxPump3ManualOff.Name = "mRadioBoxPump3ManualOff";
            this.mRadioBoxPump3ManualOff.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump3ManualOff.TabIndex = 23;
            // 
            // mRadioBoxPump3Offline
            // 
            this.mRadioBoxPump3Offline.Location = new System.Drawing.Point( 6, 47 );
            this.mRadioBoxPump3Offline.Name = "mRadioBoxPump3Offline";
            this.mRadioBoxPump3Offline.Size = new System.Drawing.Size( 77, 17 );
            this.mRadioBoxPump3Offline.TabIndex = 22;
            // 
            // mBtnUpdateConfigParameter
            // 
            this.mBtnUpdateConfigParameter.ForeColor = System.Drawing.Color.Firebrick;
            this.mBtnUpdateConfigParameter.Location = new System.Drawing.Point( 555, 250 );
            this.mBtnUpdateConfigParameter.Name = "mBtnUpdateConfigParameter";
            this.mBtnUpdateConfigParameter.Size = new System.Drawing.Size( 178, 34 );
            this.mBtnUpdateConfigParameter.TabIndex = 18;
            this.mBtnUpdateConfigParameter.Click += new System.EventHandler( this.mBtnUpdateConfigParameter_Click );
            // 
            // SimulationGUI
            //
            this.ClientSize = new System.Drawing.Size( 742, 296 );
            this.Controls.Add( this.mGBoxSuction );
            this.Controls.Add( this.mGBoxPressure );
            this.Controls.Add( this.mGBoxPumps );
            this.Controls.Add( this.mGBoxPump1 );
            this.Controls.Add( this.mGBoxPump2 );
            this.Controls.Add( this.mGBoxPump3 );
            this.Controls.Add( this.mBtnUpdateConfigParameter );
            this.Name = "SimulationGUI";
            this.mGBoxSuction.ResumeLayout( false );
            this.mGBoxSuction.PerformLayout();
            this.mGBoxPressure.ResumeLayout( false );
            this.mGBoxPressure.PerformLayout();
            this.mGBoxPumps.ResumeLayout( false );
            this.mGBoxPump1.ResumeLayout( false );
            this.mGBoxPump2.ResumeLayout( false );
            this.mGBoxPump3.ResumeLayout( false );
            this.ResumeLayout( false );

        }

        #endregion

        #region Public methods

        /// <summary>
        /// function to update online parameter on the simulation hasrdware
        /// </summary>    
        public void UpdateOnlineParameter()
        {
            // FillOnlineParameterList must have run first, because indexing an empty ArrayList
            // throws ArgumentOutOfRangeException. Each block reads the stored parameter's value
            // object from mDataSet and writes the control's content into it.
            Ixmetia.DTMKit.DeviceDescription.Parameter param = mOnlineParameterList[ mPreNom ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            Ixmetia.DTMKit.DeviceDescription.ParameterValue value = mDataSet.Read( param );
            // The text box content goes in unparsed as a display string rather than as a number.
            value.SetDisplayValue( mTBoxPressureNominal.Text.ToString(), true );

            param = mOnlineParameterList[ mPreAct ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetDisplayValue( mTBoxPressureActual.Text.ToString(), true );

            param = mOnlineParameterList[mPreSuc] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetDisplayValue( mTBoxPressure.Text.ToString(), true );

            param = mOnlineParameterList[mSupVal ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            // The supply valve is written as its raw selected index through SetValue, with the
            // same three flags used for the other SetValue calls in this class.
            value.SetValue( mComboBoxSupplyValve.SelectedIndex, true, true, false );

            param = mOnlineParameterList[ mProVal ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetValue( mTBoxLevelPropValve.Text.ToString(), true, true, false );

            param = mOnlineParameterList[mLiqLev] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetDisplayValue( mTBoxTankLevel.Text.ToString(), true );
           
            param = mOnlineParameterList[ mTypPum ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetValue( mComboBoxPumpType.SelectedIndex + 1, true, true, false );
           
            param = mOnlineParameterList[ mTanLev] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            value.SetDisplayValue( mTBoxTankHeight.Text.ToString(), true );


            // Builds a table of sixteen numeric keys for mManager.GetParameter: slots 0 and 1 hold
            // two fixed keys and slots 2 to 15 count up from 65968, so slot 2 is 65968 and slot 15
            // is 65981. The loop below uses only the first mNummberOfPumps slots, at most three.
            uint[] CurrentPumpParameters = new uint[16];
            CurrentPumpParameters[0] = 65936;
            CurrentPumpParameters[1] = 65952;
            for(int i = 2; i<=15;++i)
            {
                CurrentPumpParameters[i] = (uint)(65968+i-2);
            }
            // A value of -1 means no status was chosen. A status is written only when a checked
            // button raised it above zero, and it is reset after each write so one pump's status
            // never carries into the next.
            int onlineStatus = -1;
            for(int i = 0;i<mNummberOfPumps;++i)
            {
                // A key the manager cannot resolve yields null and that pump is skipped.
                param = mManager.GetParameter(CurrentPumpParameters[i]);
                if ( param != null )
                {
                    value = mDataSet.Read(param);

                    // Status codes written for each pump are online 1, offline 2, manual off 4 and
                    // error 5. The buttons share a group box, so at most one is checked, and if
                    // none is checked nothing is written.
                    if (i == 0)
                    {
                        if(mRadioBoxPump1Online.Checked)
                        {
                            onlineStatus=1;
                        }
                        if(mRadioBoxPump1Offline.Checked)
                        {
                            onlineStatus=2;
                        }
                        if(mRadioBoxPump1ManualOff.Checked)
                        {
                            onlineStatus=4;
                        }
                        if(mRadioBoxPump1Error.Checked)
                        {
                            onlineStatus=5;
                        }
                        if(onlineStatus > 0)
                        {
                            value.SetValue(onlineStatus, true, true, false);
                            onlineStatus=-1;
                        }
                    }
                    // Same mapping for pump 2, which is reached only when mNummberOfPumps is at
                    // least 2.
                    if (i == 1)
                    {
                        if(mRadioBoxPump2Online.Checked)
                        {
                            onlineStatus=1;
                        }
                        if(mRadioBoxPump2Offline.Checked)
                        {
                            onlineStatus=2;
                        }
                        if(mRadioBoxPump2ManualOff.Checked)
                        {
                            onlineStatus=4;
                        }
                        if(mRadioBoxPump2Error.Checked)
                        {
                            onlineStatus=5;
                        }
                        if(onlineStatus > 0)
                        {
                            value.SetValue(onlineStatus, true, true, false);
                            onlineStatus=-1;
                        }
                    }
                    // Same mapping for pump 3, which is reached only when mNummberOfPumps is 3.
                    if (i == 2)
                    {
                        if(mRadioBoxPump3Online.Checked)
                        {
                            onlineStatus=1;
                        }
                        if(mRadioBoxPump3Offline.Checked)
                        {
                            onlineStatus=2;
                        }
                        if(mRadioBoxPump3ManualOff.Checked)
                        {
                            onlineStatus=4;
                        }
                        if(mRadioBoxPump3Error.Checked)
                        {
                            onlineStatus=5;
                        }
                        if(onlineStatus > 0)
                        {
                            value.SetValue(onlineStatus, true, true, false);
                            onlineStatus=-1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// function to update config parameter on the simulation hasrdware
        /// </summary>    
        public void UpdateConfigParameter()
        {
            // FillConfigParameterList must have run first, since the three slots are read by
            // index. The pump count is sent as display text, so a count of 2 becomes "2".
            Ixmetia.DTMKit.DeviceDescription.Parameter param = mConfigParameterList[ mNumPum ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            Ixmetia.DTMKit.DeviceDescription.ParameterValue value = mDataSet.Read( param );
            value.SetDisplayValue( mNummberOfPumps.ToString(), true );

            param = mConfigParameterList[ mWsdMod ] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            // The WSD index is shifted by one: index 0 writes 1, and with no selection
            // SelectedIndex is -1, so 0 is written.
            value.SetValue( mComboBoxWSD.SelectedIndex + 1 , true, true, false );

            param = mConfigParameterList[mInlSuc] as Ixmetia.DTMKit.DeviceDescription.Parameter;
            value = mDataSet.Read( param );
            // The inlet mode is shifted the same way, so index 3 writes 4.
            value.SetValue( mComboBoxInlet.SelectedIndex + 1, true, true, false );
        }

        /// <summary>
        /// Writes all busParameters into the FilList in the private member
        /// </summary> 
        public void FillOnlineParameterList()
        {
            // Each id is resolved through GetParameterObject and inserted at its slot index, and
            // an id that resolves to null is not inserted. Insert shifts later entries, so the
            // slots match the index fields only when the list starts empty and the inserts run in
            // this ascending order.
            Ixmetia.DTMKit.DeviceDescription.Parameter param = GetParameterObject( mPressureNominal );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mPreNom, param );
            }

            param = GetParameterObject( mPressureActual );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mPreAct, param );
            }

            param = GetParameterObject( mPressureSuction );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mPreSuc, param );
            }

            param = GetParameterObject( mSupplyValve );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mSupVal, param );
            }
        
            param = GetParameterObject( mLevelPropValve );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mProVal, param );
            }

            param = GetParameterObject( mLiquidLevel );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mLiqLev, param );
            }

            param = GetParameterObject( mTypeOfPumps );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mTypPum, param );
            }

            param = GetParameterObject( mTankLevelHeight );
            if ( param != null )
            {
                mOnlineParameterList.Insert( mTanLev, param );
            }
        }

        /// <summary>
        /// Writes all busParameters into the FilList in the private member
        /// </summary> 
        public void FillConfigParameterList()
        {
            // Same pattern as the online list, filling slots 0, 1 and 2 from the three config ids.
            Ixmetia.DTMKit.DeviceDescription.Parameter param = GetParameterObject( mNumberOfPumpsParameter );
            if ( param != null )
            {
                mConfigParameterList.Insert( mNumPum, param );
            }

            param = GetParameterObject( mWSDMode );
            if ( param != null )
            {
                mConfigParameterList.Insert( mWsdMod, param );
            }

            param = GetParameterObject( mInletSuctionSide );
            if ( param != null )
            {
                mConfigParameterList.Insert( mInlSuc, param );
            }

        }


        /// <summary>
        /// Returns the simulated errors selected by the alarm checkboxes
        /// </summary>
        public ArrayList SimGuiErrorList()
        {
           // The same list object is cleared and refilled on each call, so a list returned by an
           // earlier call changes along with it.
           mErrorList.Clear();

            // Each checked box adds one code as a boxed int, in this fixed order; with no box
            // checked the list comes back empty.
            if (mCBoxHighLevel.Checked)
            {
                mErrorList.Add(FAIL_INLET_LEVEL_TOO_HIGH);
            }

            if (mCBoxLowLevel.Checked)
            {
                mErrorList.Add(FAIL_INLET_LEVEL_TOO_LOW);
            }

            if (mCBoxTemperatureAlarm.Checked)
            {
                mErrorList.Add(FAIL_CURRENT_TEMP_TOO_HIGH);
            }

            if (mCBoxPressureSensor.Checked)
            {
                mErrorList.Add(FAIL_SYSTEM_PRESSURE_SENSOR_NC);
            }

           return mErrorList;
        }

        /// <summary>
        /// Looks up a parameter by its id string through the manager and keeps the result in
        /// mParameter. Returns null when mManager is null, which the constructor's "as" cast gives
        /// when the handler's manager is not of the expected type, and otherwise returns whatever
        /// GetParameter returns.
        /// </summary>
        public Ixmetia.DTMKit.DeviceDescription.Parameter GetParameterObject(string parameterId)
        {
            if(mManager != null)
            {
                mParameter = mManager.GetParameter( parameterId );
                return mParameter;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shows as many pump panels as the checked pump-count button asks for and hides the rest.
        /// When neither the two-pump nor the three-pump button is checked, including when no button
        /// is checked, only pump 1 is shown.
        /// </summary>
        private void DrawPumps()
        {

            if( mRadioBox3Pumps.Checked )
            {
                mGBoxPump1.Show();
                mGBoxPump2.Show();
                mGBoxPump3.Show();
            }
            else if( mRadioBox2Pumps.Checked )
            {
                mGBoxPump1.Show();
                mGBoxPump2.Show();
                mGBoxPump3.Hide();
            }
            else
            {
                mGBoxPump1.Show();
                mGBoxPump2.Hide();
                mGBoxPump3.Hide();
            }
        }

        #endregion

        #region GUI event handler Methods

        /// <summary>
        /// Show the pump controler if checked
        /// </summary>
        private void mRadioBox1Pump_CheckedChanged( object sender, System.EventArgs e )
        {
            // CheckedChanged fires both when this button becomes checked and when it loses the
            // check. DrawPumps reads the Checked flags rather than the sender, so the panel layout
            // follows whichever button is checked; the count set here limits how many pumps
            // UpdateOnlineParameter writes.
            DrawPumps();
            mNummberOfPumps = 1;
        }

        /// <summary>
        /// Show the pump controler if checked
        /// </summary>
        private void mRadioBox2Pumps_CheckedChanged( object sender, System.EventArgs e )
        {

            // Sets the count to 2, so UpdateOnlineParameter writes statuses for pumps 1 and 2 and
            // UpdateConfigParameter sends "2".
            DrawPumps();
            mNummberOfPumps = 2;
        }

        /// <summary>
        /// Show the pump controler if checked
        /// </summary>
        private void mRadioBox3Pumps_CheckedChanged( object sender, System.EventArgs e )
        {
            // Sets the count to 3, so all three pump statuses are written and
            // UpdateConfigParameter sends "3".
            DrawPumps();
            mNummberOfPumps = 3;
        }

        /// <summary>
        /// Send the updated Configuration parameter
        /// </summary>
        private void mBtnUpdateConfigParameter_Click( object sender, System.EventArgs e )
        {
            // Sends the pump count, WSD mode and inlet mode from the current control states.
            UpdateConfigParameter();
        }

        /// <summary>
        /// Enables the inputs that belong to the selected inlet mode
        /// </summary> 
        private void Inlet332_SelectedIndexChanged( object sender, System.EventArgs e )
        {
            // All inlet-dependent inputs are disabled first so that switching modes never leaves
            // the previous mode's inputs enabled. Index 0 and -1 (no selection) then leave them
            // all disabled. The sender is cast with "as", and InitializeComponent wires this
            // handler only to mComboBoxInlet.
            mComboBoxSupplyValve.Enabled= false;
            mTBoxLevelPropValve.Enabled= false;
            mTBoxPressure.Enabled = false;
            mTBoxTankLevel.Enabled= false;
            mTBoxTankHeight.Enabled= false;
            mCBoxHighLevel.Enabled= false;
            mCBoxLowLevel.Enabled= false;
                         
            if( ( sender as System.Windows.Forms.ComboBox ).SelectedIndex == 1 )            // inlet pressure sensor
            {
                mTBoxPressure.Enabled = true;
            }
            else if( ( sender as System.Windows.Forms.ComboBox ).SelectedIndex == 2 )       // inlet on/off valve
            {
                // The two valve modes share the tank level, tank height and both level alarms.
                // They differ only in enabling the supply valve box here versus the proportional
                // valve text box below.
                mComboBoxSupplyValve.Enabled = true;
                mTBoxTankLevel.Enabled = true;
                mTBoxTankHeight.Enabled = true;
                mCBoxHighLevel.Enabled = true;
                mCBoxLowLevel.Enabled = true;
            }
            else if( ( sender as System.Windows.Forms.ComboBox ).SelectedIndex == 3 )       // inlet prop. valve pressure control
            {
                mTBoxLevelPropValve.Enabled = true;
                mTBoxTankLevel.Enabled = true;
                mTBoxTankHeight.Enabled = true;
                mCBoxHighLevel.Enabled = true;
                mCBoxLowLevel.Enabled = true;
            }
        }
        #endregion
    }
}
