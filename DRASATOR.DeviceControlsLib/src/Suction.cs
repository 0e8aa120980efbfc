/*
 * Shows a pump suction side as a Windows Forms composite: a tank with valve image, level labels
 * and pipes, an inlet switch or sensor symbol on pipes, and an optional pressure gauge. Callers
 * drive it only through properties. Each setter stores its value in a backing field and pushes it
 * straight into a child widget or label. The image setters load bitmaps by name from an embedded
 * resource set into one shared field. ReceiverTank and Manometer add or remove whole panels and
 * resize the control. The two alarm setters start 600 ms timers that flash the tank red on the UI
 * thread, and PrepareToReleaseDTM2 tears those timers down.
 */
#pragma warning disable 1591

namespace DRASATOR.DeviceControlsLib
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using PerpetuumSoft.Widgets;
    using System.Timers;
    using System.ComponentModel.Design;
    using System.Resources;

    using DRASATOR.DeviceControlsLib.AbstractDiviceControls;

    using Ixmetia.Common.Localization;
    using Label = System.Windows.Forms.Label;

    /// <summary>
    /// Composite view built from three panels: the receiver tank, the inlet switch, and the
    /// manometer. Only some of them are in Controls at any time, and the ReceiverTank and Manometer
    /// setters decide which.
    /// </summary>
    public class Suction : UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Inlet symbol on the switch panel. The constructor gives it the pressure-switch bitmap,
        /// and Inlet swaps that image afterwards.
        /// </summary>
        private AdvancedSlider mPressureValve;

        /// <summary>
        /// Valve picture on the receiver-tank panel. Both SupplyValve and LevelProportionalValve
        /// write its SliderImage, so the two properties share one picture.
        /// </summary>
        private AdvancedSlider mSupplyValve;

        /// <summary>
        /// Gauge on the manometer panel. Pressure moves its needle, and PressureUnit and
        /// ManometerMeasuringRange rescale it through AdjustManometerScale.
        /// </summary>
        private ManometerBase mManometer;

        /// <summary>
        /// Tank widget clipped inside mPanelTank. It receives LiquidLevel, LowLimit as
        /// WarningValue, HighLimit as DangerValue, and the flashing colours of both alarms.
        /// </summary>
        private AdvancedTank mTank;

        /// <summary>
        /// pipe1 and pipe2 sit on the receiver-tank panel, and pipe3 and pipe4 on the switch panel.
        /// All four are disabled image sliders that draw the same Pipe bitmap.
        /// </summary>
        private AdvancedSlider pipe1;

        private AdvancedSlider pipe2;

        private AdvancedSlider pipe3;

        private AdvancedSlider pipe4;

        /// <summary>
        /// Starts with a localized caption from the constructor. Reading or writing LiquidLevel
        /// replaces that caption with the percentage.
        /// </summary>
        private Label mLblLiquidLevel;

        private Label mLblPressure;

        /// <summary>
        /// Shows its localized caption until LevelHeight is first set.
        /// </summary>
        private Label mLblLevelHeight;

        /// <summary>
        /// Hidden by the designer and by every SupplyValve set. Only LevelProportionalValve makes
        /// it visible.
        /// </summary>
        private Label mLblLevelPropValve;

        /// <summary>
        /// Holds only mTank and is nested in mPanelReceiverTank, so it appears only in the tank
        /// view.
        /// </summary>
        public Panel mPanelTank;

        /// <summary>
        /// Designer size 216 x 394. The constructor, ReceiverTank, Manometer and
        /// PanelWidthDifference all use it as the reference width and height, even while it is not
        /// in Controls.
        /// </summary>
        private Panel mPanelReceiverTank;

        /// <summary>
        /// 156 x 354 panel with the inlet symbol and two pipes. Its Left is set to 60 whenever it
        /// is shown.
        /// </summary>
        private Panel mPanelSwitch;

        /// <summary>
        /// 156 x 123 gauge panel. Only the Manometer setter adds it back after the constructor
        /// removes it.
        /// </summary>
        private Panel mPanelManometer;

        /// <summary>
        /// The Enabled state of each alarm timer is what the opposite alarm setter checks before
        /// starting its own timer.
        /// </summary>
        private System.Timers.Timer mTimerLowLevel;

        private System.Timers.Timer mTimerHighLevel;

        /// <summary>
        /// Shared by the constructor and every image setter. Bitmaps are fetched from it again on
        /// each property set and are not cached.
        /// </summary>
        private ResourceManager mBitmapResourceManager;

        private Bitmap mBmpTransparent;

        /// <summary>
        /// Defaults to false, which matches the constructor's layout with only the switch panel
        /// shown.
        /// </summary>
        private bool receiverTank;

        private bool manometer;

        /// <summary>
        /// Last level set, or last nonzero tank value seen by the getter. Can be negative, because
        /// the setter stores any value.
        /// </summary>
        private int levelPercent;

        /// <summary>
        /// Starts as "0", but the label keeps its localized caption until LevelHeight is set.
        /// </summary>
        private string levelHeight = "0";

        /// <summary>
        /// Appended to the pressure label and passed to AdjustManometerScale. Empty until
        /// PressureUnit is set.
        /// </summary>
        private string pressureUnit = "";
    
        /// <summary>
        /// Last value given to ManometerMeasuringRange, either directly or through each Pressure
        /// set. PressureUnit rescales with it.
        /// </summary>
        private int currentValue;

        /// <summary>
        /// Kept as the caller's raw text. The integer used by the gauge is parsed from it on each
        /// set.
        /// </summary>
        private string pressure = "0";

        private int supplyValve;

        private int levelProportionalValve;

        /// <summary>
        /// Defaults to PressureSwitch, the first enum member, which matches the bitmap the
        /// constructor loads.
        /// </summary>
        protected Symbol symbol;

        private bool lowlevel;

        private bool highlevel;

        private int lowLimit;

        private int highLimit;

        /// <summary>
        /// Written by the PanelWidthDifference getter on every read, and not read anywhere else.
        /// </summary>
        private int panelWidthDifference;

        /// <summary>
        /// Flash phase shared by both alarm handlers: 0 means the next tick turns red, 1 means the
        /// next tick restores the normal colour.
        /// </summary>
        private int timerTick;

        /// <summary>
        /// Parameterless signature used to post the two flash methods through BeginInvoke.
        /// </summary>
        public delegate void ExecuteTimerDelegate();

        /// <summary>
        /// PumpenSaugseite kann dargestellt werden in 4 Optionen : mit Druckschalter,Fehler Druckschalter, Drucksensor, FehlerDrucksensor
        /// </summary>
        public enum Symbol
        {
            /// <summary>
            /// Each member selects the bitmap of the same name in the Inlet setter.
            /// </summary>
            PressureSwitch,

            PressureSwitchError,

            PressureSensor,

            PressureSensorError
        };

        public Suction()
        {
            // Must run first, so the sliders, labels and panels exist before images and captions
            // are set and panel sizes are read.
            this.InitializeComponent();

            // Every bitmap name requested below must exist in this resource set. Otherwise
            // GetObject returns null, the "as Bitmap" cast stays null, and the following
            // MakeTransparent call throws NullReferenceException.
            this.mBitmapResourceManager = new ResourceManager(
                "DRASATOR.DeviceControlsLib.AbstractDiviceControls.ControlBitmaps", 
                System.Reflection.Assembly.GetExecutingAssembly());

            this.mBmpTransparent =
                this.mBitmapResourceManager.GetObject("PressureSwitch.bmp") as Bitmap;               
            this.mBmpTransparent.MakeTransparent();
            this.mPressureValve.SliderImage = this.mBmpTransparent;
                           
            // The field is reused as scratch space for each bitmap. This one Pipe instance is
            // shared by all four pipe sliders.
            this.mBmpTransparent =
                this.mBitmapResourceManager.GetObject("Pipe.bmp") as Bitmap;
            this.mBmpTransparent.MakeTransparent();
            this.pipe1.SliderImage = this.mBmpTransparent;
            this.pipe2.SliderImage = this.mBmpTransparent;
            this.pipe3.SliderImage = this.mBmpTransparent;
            this.pipe4.SliderImage = this.mBmpTransparent;
           
            // The captions come from the localization manager. Each key must resolve there, or the
            // label shows whatever GetResString returns for a missing key.
            this.mLblLiquidLevel.Text = Manager.GetResString("LBL_SUCTION_LIQUIDLEVEL");
            this.mLblPressure.Text = Manager.GetResString("LBL_SUCTION_PRESSURE");
            this.mLblLevelHeight.Text = Manager.GetResString("LBL_SUCTION_HEIGHT");
            this.mLblLevelPropValve.Text = Manager.GetResString("LBL_SUCTION_VALVE");

            // The designer added all three panels, so removing two leaves only mPanelSwitch. That
            // matches ReceiverTank = false and Manometer = false.
            this.Controls.Remove(this.mPanelReceiverTank);
            this.Controls.Remove(this.mPanelManometer);

            // Right-aligns the switch panel within the receiver tank's width: 216 - 156 = 60.
            this.mPanelSwitch.Left = this.mPanelReceiverTank.Width -                                     this.mPanelSwitch.Width;

            // Sizes the control to the receiver panel, 216 x (0 + 394) = 216 x 394, even though
            // only the switch panel is shown.
            this.Size = new Size(
                this.mPanelReceiverTank.Width, 
                this.mPanelReceiverTank.Location.Y + this.mPanelReceiverTank.Height);

            // System.Timers.Timer raises Elapsed on a pool thread, so the handlers marshal onto
            // the UI thread. Each 600 ms tick flips one colour phase, giving a full red/normal
            // cycle of 1.2 s.
            this.mTimerLowLevel = new System.Timers.Timer();
            this.mTimerLowLevel.Interval = 600;
            this.mTimerLowLevel.Elapsed += new ElapsedEventHandler(this.MTimerLowLevel_Elapsed);

            this.mTimerHighLevel = new System.Timers.Timer();
            this.mTimerHighLevel.Interval = 600;
            this.mTimerHighLevel.Elapsed += new ElapsedEventHandler(this.MTimerHighLevel_Elapsed);  
        }
    
        /// <summary>
        /// Only swaps panels and leaves Size unchanged, because the constructor already sized the
        /// control to the receiver panel.
        /// </summary>
        public bool ReceiverTank
        {
            get
            {
                return this.receiverTank;
            }

            // Exactly one of the tank panel and the switch panel is shown. The Contains checks
            // make setting the same value twice a no-op. Going back to the switch view restores
            // its x offset of 60.
            set
            {
                this.receiverTank = value;
                if (this.receiverTank)
                {
                    if (this.Controls.Contains(this.mPanelSwitch))
                    {
                        this.Controls.Remove(this.mPanelSwitch);
                        this.Controls.Add(this.mPanelReceiverTank);
                        // Uses 0 rather than the designer x of 2, so the tank panel touches the
                        // control's left edge.
                        this.mPanelReceiverTank.Left = 0;
                    }
                }
                else
                {
                    if (this.Controls.Contains(this.mPanelReceiverTank))
                    {
                        this.Controls.Remove(this.mPanelReceiverTank);
                        this.Controls.Add(this.mPanelSwitch);
                        this.mPanelSwitch.Left = this.mPanelReceiverTank.Width -
                            this.mPanelSwitch.Width;
                    }
                }
            }
        }

        /// <summary>
        /// Independent of ReceiverTank. The gauge is aligned to mPanelSwitch.Left, which stays 60
        /// even while the switch panel is removed, so in the tank view the gauge also sits at x =
        /// 60.
        /// </summary>
        public bool Manometer
        {
            get
            {
                return this.manometer;
            }

            // The manometer panel sits directly below the switch panel, so Top = 354 and the
            // height becomes 354 + 123 = 477. Removing it returns the height to 0 + 394 = 394.
            set
            {
                this.manometer = value;
                if (this.manometer)
                {
                    if (!this.Controls.Contains(this.mPanelManometer))
                    {
                        this.Controls.Add(this.mPanelManometer);
                        this.mPanelManometer.Left = this.mPanelSwitch.Left;
                        // Uses Height rather than Bottom, so this placement depends on the switch
                        // panel keeping its designer Top of 0.
                        this.mPanelManometer.Top = this.mPanelSwitch.Height;
                        this.Size = new Size(
                            this.Width,
                            this.mPanelManometer.Location.Y + this.mPanelManometer.Height);
                    }
                }
                else
                {
                    if (this.Controls.Contains(this.mPanelManometer))
                    {
                        this.Controls.Remove(this.mPanelManometer);
                        this.Size = new Size(
                            this.Width,
                            this.mPanelReceiverTank.Location.Y + this.mPanelReceiverTank.Height);
                    }
                }
            }
        }
            
        /// <summary>
        /// set the liquidlevel of the tank
        /// </summary>
        [Description("Specify the liquidlevel in the tank"), Category("DrasatorControl"), DefaultValue(0)]    
        public int LiquidLevel
        {
            // Prefers the tank's value when it is nonzero, so a stored level survives while the
            // tank shows 0. Reading also rewrites the label, as " (50 %) " rather than the
            // setter's "50 % ".
            get
            {
                if (this.mTank.Value != 0)
                {
                    this.levelPercent = this.mTank.Value;
                }

                this.mLblLiquidLevel.Text = " (" + this.levelPercent.ToString() + " %) ";
                return this.levelPercent;
            }

            set
            {
                // No upper bound is checked here. A value of 130 reaches mTank.Value as it is,
                // while the tank's Maximum is 120.
                this.levelPercent = value;

                // Negative values are stored and shown in the label but never reach the tank,
                // which keeps its previous value.
                if (value >= 0)
                {
                    this.mTank.Value = this.levelPercent;
                }

                this.mLblLiquidLevel.Text = this.levelPercent.ToString() + " % ";        
            }
        }

        /// <summary>
        /// Get/set the level height of the suction tank
        /// </summary>
        [Description("Tank level height"), 
        Category("DrasatorControl"), 
        DefaultValue(0)]
        public string LevelHeight
        {
            get
            {
                return this.levelHeight;
            }

            set
            {
                this.levelHeight = value;
                // Wraps the text in parentheses, so "2.5 m" shows as "(2.5 m)" and null shows as
                // "()".
                this.mLblLevelHeight.Text = "(" + this.levelHeight + ")";   
            }      
        }

        /// <summary>
        /// Get/set the pressure unit for the manometer scale
        /// </summary>
        public string PressureUnit
        {
            get
            {
                return this.pressureUnit;
            }

            set
            {
                // Does not refresh mLblPressure. The new unit appears there only after the next
                // Pressure set.
                pressureUnit = value;
                // Rescales using the last ManometerMeasuringRange value, which is 0 until that
                // property is set.
                this.mManometer.AdjustManometerScale(currentValue, pressureUnit);  
            }      
        }

        /// <summary>
        /// Write-only. It can only widen the scale: with the designer Maximum of 250, a value of
        /// 300 rescales and 100 does not.
        /// </summary>
        public int ManometerMeasuringRange
        {
            set
            {
                // Stored even when no rescale follows, so a later PressureUnit set passes this
                // smaller value to AdjustManometerScale.
                currentValue = value;
                if (currentValue > this.mManometer.Maximum)
                {
                    this.mManometer.AdjustManometerScale(currentValue, this.PressureUnit);
                }
            }      
        }

        /// <summary>
        /// Specify the pressureValue.
        /// </summary>
        [Description("Specify pressure in the suction line"),                    
        Category("DrasatorControl"), 
        DefaultValue(0)]     
        public string Pressure
        {
            get
            {
                return this.pressure;
            }

            set
            {
                this.pressure = value;
                // Parses with the current culture. A non-numeric string throws FormatException,
                // and null yields 0. The cast truncates toward zero: "12.7" gives 12 and "-0.5"
                // gives 0.
                int val = (int)Convert.ToDouble(this.pressure);

                // The range is set before the value so the scale is widened before the needle
                // moves past the old maximum.
                this.ManometerMeasuringRange = val;
                this.mManometer.Value = val;
                // The label shows the raw string, so "12.7" is displayed as typed while the needle
                // sits at 12.
                this.mLblPressure.Text = this.pressure + " " + this.PressureUnit;     
            }      
        }

        /// <summary>
        /// Handle the supply valve.(0=disable, 1=active, other=error)
        /// </summary>
        [Description(
            "Specify the status of the supply valve " +
                "('0' - valve disabled, " +
                "'1' - active, " +
                "'-1' - error) defaultvalue is 0"), 
        Category("DrasatorControl"), DefaultValue(0)]
        public int SupplyValve
        {
            get
            {
                return this.supplyValve;
            }

            // 0 shows disabled, 1 shows active, and any other value shows error. This mode hides
            // the proportional-valve percentage.
            set
            {
                // Any value other than 0 and 1, not only -1, selects the error bitmap. For
                // example, 5 shows error.
                this.supplyValve = value;
                if (this.supplyValve == 0)
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("SupplyValveDisabled.bmp") as Bitmap;
                }
                else if (this.supplyValve == 1)
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("SupplyValveActive.bmp") as Bitmap;
                }
                else
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("SupplyValveError.bmp") as Bitmap;
                }

                this.mBmpTransparent.MakeTransparent();
                this.mSupplyValve.SliderImage = this.mBmpTransparent;
                this.mLblLevelPropValve.Visible = false;
            }
        }

        /// <summary>
        /// Set the level proportional valve
        /// </summary>
        [Description("Specify the value of the level proportional valve (defaultvalue is 0"), 
         Category("DrasatorControl"), 
         DefaultValue(0)]
        public int LevelProportionalValve
        {
            get
            {
                return this.levelProportionalValve;
            }

            // Writes the same mSupplyValve image as SupplyValve, so whichever of the two
            // properties was set last decides the picture. A value above 0 shows active, 0 shows
            // disabled, and below 0 shows error.
            set
            {
                this.levelProportionalValve = value;
                if (this.levelProportionalValve > 0)
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("LevelPropValveActive.bmp") as Bitmap;
                }
                else if (this.levelProportionalValve == 0)
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("LevelPropValveDisabled.bmp") as Bitmap;
                }
                else
                {
                    this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("LevelPropValveError.bmp") as Bitmap;
                }

                this.mBmpTransparent.MakeTransparent();
                this.mSupplyValve.SliderImage = this.mBmpTransparent;
                // Shows the raw number followed by a percent sign: 75 gives "75 %" and -1 gives
                // "-1 %". No range is enforced.
                this.mLblLevelPropValve.Text = this.levelProportionalValve.ToString() + " %";
                this.mLblLevelPropValve.Visible = true;
            }
        }

        /// <summary>
        /// PumpSaugseite kann dargestellt werden in 4 verschiedener Optionen : mit Druckschalter,FehlerDruckSchalter,Drucksensor, FehlerDrucksensor
        /// </summary>
        [Description("Configuration of suction side at the inlet"),   
        Category("DrasatorControl"), 
        DefaultValue(Symbol.PressureSwitch)]
        public Symbol Inlet
        {
            get
            {
                return this.symbol;
            }

            set
            {
                // Assigned before the switch, so an out-of-range value stays in symbol and is
                // returned by the getter even though the setter throws.
                this.symbol = value;

                switch (this.symbol)
                {
                    case Symbol.PressureSwitch:
                        this.mBmpTransparent =
                        this.mBitmapResourceManager.GetObject("PressureSwitch.bmp") as Bitmap;
                        break;
                    case Symbol.PressureSwitchError:
                        this.mBmpTransparent =
                           this.mBitmapResourceManager.GetObject("PressureSwitchError.bmp") as Bitmap;
                        break;
                    case Symbol.PressureSensor:
                         this.mBmpTransparent =
                            this.mBitmapResourceManager.GetObject("PressureSensor.bmp") as Bitmap; 
                        break;
                    case Symbol.PressureSensorError:
                        this.mBmpTransparent =
                            this.mBitmapResourceManager.GetObject("PressureSensorError.bmp") as Bitmap;
                        break;
                    // Only values outside the four members, such as (Symbol)7, reach this branch.
                    default:
                        throw new ArgumentOutOfRangeException(Manager.GetResString("ERR_SUCTION_INVALID_INLETVALUE"));
                }

                this.mBmpTransparent.MakeTransparent();
                this.mPressureValve.SliderImage = this.mBmpTransparent;
            }
        }

        /// <summary>
        /// set the lowLevel to activate alarm
        /// </summary>
        [Description("Activate alarm with Lowlevel, defaultvalue is false"), Category("DrasatorControl"), DefaultValue(false)]
        public bool TankLowlevel
        {
            get
            {
                return this.lowlevel;
            }

            // The low and high alarms are mutually exclusive: enabling this one while the high
            // timer runs throws. Turning it off stops the flashing and restores the liquid colour.
            set
            {
                // Stored before the conflict check, so after a throw the getter reports true while
                // no low-level timer is running.
                this.lowlevel = value;               
                if (this.lowlevel)
                {
                    if (!this.mTimerHighLevel.Enabled)
                    {
                        // Setting true again while the timer runs leaves it enabled, and the
                        // flashing phase continues.
                        this.mTimerLowLevel.Start();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(Manager.GetResString("ERR_SUCTION_TANKLOWLEVEL_ALARM"));
                    }
                }
                else
                {
                    this.mTimerLowLevel.Stop();
                    this.mTank.LiquidColor = Color.DodgerBlue;
                }              
            }
        }

        /// <summary>
        /// set the highLevel to activate alarm
        /// </summary>
        [Description("Activate alarm with Highlevel, defaultvalue is false"), Category("DrasatorControl"), DefaultValue(false)]
        public bool TankHighlevel
        {
            get
            {
                return this.highlevel;
            }

            // Mirror of TankLowlevel, but this alarm flashes the tank body instead of the liquid,
            // and turning it off restores the white tank colour.
            set
            {
                // Stored before the conflict check, as in TankLowlevel, so a throwing set still
                // leaves highlevel true.
                this.highlevel = value;
                if (this.highlevel)
                {
                    if (!this.mTimerLowLevel.Enabled)
                    {
                        this.mTimerHighLevel.Start();
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(Manager.GetResString("ERR_SUCTION_TANKHIGHLEVEL_ALARM"));
                    }                   
                }
                else
                {
                    // Stop halts further ticks. Whatever colour the last tick left is then
                    // overwritten by the next line.
                    this.mTimerHighLevel.Stop();
                    this.mTank.TankColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Set the lowLimit
        /// </summary>
        [Description("Low limit value of the tank in percent"), Category("DrasatorControl"), DefaultValue(0)]
        public int LowLimit
        {
            get
            {
                return this.lowLimit;
            }

            set
            {
                // The low limit drives the tank's warning mark. The designer default is 30.
                this.lowLimit = value;
                this.mTank.WarningValue = this.lowLimit;
            }
        }

        /// <summary>
        /// Set the highLimit
        /// </summary>
        [Description("High limit value of the tank in percent"), Category("DrasatorControl"), DefaultValue(0)]
        public int HighLimit
        {
            get
            {
                return this.highLimit;
            }

            set
            {
                // The high limit drives the tank's danger mark. The designer default is 105 on a
                // tank whose Maximum is 120.
                this.highLimit = value;
                this.mTank.DangerValue = this.highLimit;
            }
        }

        /// <summary>
        /// Get the widthDifference Property
        /// </summary>
        public int PanelWidthDifference
        {
            // Recomputed on each read, so it follows any later width change of either panel. It
            // compares against the manometer panel, which has the same 156 width as the switch
            // panel.
            get
            {
                // With the designer sizes this is 216 - 156 = 60, the same offset used for the
                // switch panel.
                this.panelWidthDifference = this.mPanelReceiverTank.Width - this.mPanelManometer.Width;
                return this.panelWidthDifference;
            }
        }

        /// <summary>
        /// Timer Event
        /// </summary>
        private void MTimerLowLevel_Elapsed(object sender, ElapsedEventArgs e)
        {
            // BeginInvoke needs a created window handle. Before the handle exists it throws
            // InvalidOperationException.
            this.BeginInvoke(new ExecuteTimerDelegate(this.ExecuteTimerLowLevelMethod));
        }

        /// <summary>
        /// Timer Event
        /// </summary>
        public void ExecuteTimerLowLevelMethod()
        {
            // timerTick is shared with the high-level flasher. Only one alarm timer can be enabled
            // at a time, so the two do not interleave. The counter is not reset on stop, so a new
            // alarm may start on either phase.
            if (this.timerTick == 1)
            {
                // With timerTick starting at 0 after construction, the first tick turns the liquid
                // red and the second restores DodgerBlue, which is the designer's LiquidColor.
                mTank.LiquidColor = Color.DodgerBlue;
                this.timerTick = 0;
            }
            else
            {
                this.timerTick = 1;
                mTank.LiquidColor = Color.Red;
            }          
        }

        /// <summary>
        /// Timer Event
        /// </summary>
        private void MTimerHighLevel_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Same marshalling as the low-level handler, so the colour change runs on the UI
            // thread that owns mTank.
            this.BeginInvoke(new ExecuteTimerDelegate(this.ExecuteTimerHighLevelMethod));
        }

        /// <summary>
        /// Timer Event
        /// </summary>
        public void ExecuteTimerHighLevelMethod()
        {
            // Same two-phase toggle as the low-level flasher, applied to TankColor. White is the
            // designer colour of the tank body.
            if (this.timerTick == 1)
            {
                this.mTank.TankColor = Color.White;
                this.timerTick = 0;
            }
            else
            {
                this.timerTick = 1;
                this.mTank.TankColor = Color.Red;
            }
        }

        /// <summary>
        /// After this call both timer fields are null. Setting TankLowlevel or TankHighlevel then
        /// throws NullReferenceException. The null checks make repeated calls a no-op.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            // The timer is stopped first, then its handler is detached with a new delegate for the
            // same method and instance. Delegate equality makes that remove the earlier
            // subscription, and Dispose follows.
            if (mTimerLowLevel != null)
            {
                mTimerLowLevel.Stop();
                mTimerLowLevel.Elapsed -= new ElapsedEventHandler(this.MTimerLowLevel_Elapsed);
                mTimerLowLevel.Dispose();
                this.mTimerLowLevel = null;
            }

            if (mTimerHighLevel != null)
            {
                mTimerHighLevel.Stop();
                mTimerHighLevel.Elapsed -= new ElapsedEventHandler(this.MTimerHighLevel_Elapsed);
                mTimerHighLevel.Dispose();
                this.mTimerHighLevel = null;
            }
        }

        /// <summary>
        /// The alarm timers are not touched here. PrepareToReleaseDTM2 is the method that stops and
        /// disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. mTank sits at y = -18 with a height of 339 inside a 321 px panel, so
        /// 339 - 18 = 321 and its top 18 px lie outside the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.mPressureValve = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.mSupplyValve = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.mManometer = new DRASATOR.DeviceControlsLib.AbstractDiviceControls.ManometerBase();
            this.mTank = new PerpetuumSoft.Widgets.AdvancedTank();
            this.mLblLiquidLevel = new System.Windows.Forms.Label();
            this.mLblPressure = new System.Windows.Forms.Label();
            this.mPanelTank = new System.Windows.Forms.Panel();
            this.mLblLevelHeight = new System.Windows.Forms.Label();
            this.mLblLevelPropValve = new System.Windows.Forms.Label();
            this.mPanelReceiverTank = new System.Windows.Forms.Panel();
            this.pipe2 = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.pipe1 = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.mPanelSwitch = new System.Windows.Forms.Panel();
            this.pipe4 = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.pipe3 = new PerpetuumSoft.Widgets.AdvancedSlider();
            this.mPanelManometer = new System.Windows.Forms.Panel();
            this.mPanelTank.SuspendLayout();
            this.mPanelReceiverTank.SuspendLayout();
            this.mPanelSwitch.SuspendLayout();
            this.mPanelManometer.SuspendLayout();
            this.SuspendLayout();

            // mPressureValve
            this.mPressureValve.ActiveBarColor = System.Drawing.SystemColors.Highlight;
            this.mPressureValve.BackColor = System.Drawing.Color.White;
            this.mPressureValve.BarIndent = 0;
            this.mPressureValve.BarWidth = 1;
            this.mPressureValve.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.mPressureValve.DangerColor = System.Drawing.Color.LightSalmon;
            this.mPressureValve.Enabled = false;
            this.mPressureValve.InactiveBarColor = System.Drawing.SystemColors.Highlight;
            this.mPressureValve.InactiveLedColor = System.Drawing.Color.Silver;
            this.mPressureValve.Labels = new string[0];
            this.mPressureValve.Location = new System.Drawing.Point(56, 276);
            this.mPressureValve.Name = "mPressureValve";
            this.mPressureValve.ScaleColor = System.Drawing.Color.Transparent;
            this.mPressureValve.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.mPressureValve.Size = new System.Drawing.Size(49, 136);
            this.mPressureValve.SliderSize = new System.Drawing.Size(50, 50);
            this.mPressureValve.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.mPressureValve.TabIndex = 1;
            this.mPressureValve.Value = 50;

            // mSupplyValve
            this.mSupplyValve.ActiveBarColor = System.Drawing.Color.Transparent;
            this.mSupplyValve.BackColor = System.Drawing.Color.White;
            this.mSupplyValve.BarIndent = 0;
            this.mSupplyValve.BarWidth = 7;
            this.mSupplyValve.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.mSupplyValve.DangerColor = System.Drawing.Color.LightSalmon;
            this.mSupplyValve.Enabled = false;
            this.mSupplyValve.InactiveBarColor = System.Drawing.Color.White;
            this.mSupplyValve.InactiveLedColor = System.Drawing.SystemColors.Menu;
            this.mSupplyValve.IndicatorWidth = 40;
            this.mSupplyValve.Labels = new string[0];
            this.mSupplyValve.Location = new System.Drawing.Point(2, 3);
            this.mSupplyValve.Name = "mSupplyValve";
            this.mSupplyValve.ScaleColor = System.Drawing.Color.Transparent;
            this.mSupplyValve.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.mSupplyValve.Size = new System.Drawing.Size(52, 110);
            this.mSupplyValve.SliderSize = new System.Drawing.Size(50, 50);
            this.mSupplyValve.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.mSupplyValve.TabIndex = 5;
            this.mSupplyValve.Value = 53;

            // mManometer
            this.mManometer.BackColor = System.Drawing.Color.Lavender;
            this.mManometer.Bevel.InnerBorder = true;
            this.mManometer.Bevel.OutterBorder = true;
            this.mManometer.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.mManometer.DangerValue = 200;
            this.mManometer.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mManometer.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.mManometer.Location = new System.Drawing.Point(3, 6);
            this.mManometer.Maximum = 250;
            this.mManometer.Name = "mManometer";
            this.mManometer.NumberFrequency = 50;
            this.mManometer.ShowGradient = true;
            this.mManometer.Size = new System.Drawing.Size(153, 80);
            this.mManometer.SmallTickFrequency = 25;
            this.mManometer.TabIndex = 6;
            this.mManometer.TotalAngle = 170;

            // mTank
            this.mTank.BarIndent = 66;
            this.mTank.BarWidth = 130;
            this.mTank.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.mTank.DangerValue = 105;
            this.mTank.Depth = 6;
            this.mTank.Enabled = false;
            this.mTank.ForeColor = System.Drawing.SystemColors.ControlText;
            this.mTank.IndicatorWidth = 35;
            this.mTank.Labels = new string[0];
            this.mTank.LabelsCount = 12;
            this.mTank.LabelsPosition = PerpetuumSoft.Widgets.SliderElementsPosition.Inside;
            this.mTank.LiquidColor = System.Drawing.Color.DodgerBlue;
            this.mTank.Location = new System.Drawing.Point(0, -18);
            this.mTank.Maximum = 120;
            this.mTank.Name = "mTank";
            this.mTank.Orientation = PerpetuumSoft.Widgets.Orientation.Vertical;
            this.mTank.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.mTank.ScaleColor = System.Drawing.Color.Red;
            this.mTank.Size = new System.Drawing.Size(131, 339);
            this.mTank.TabIndex = 7;
            this.mTank.TankColor = System.Drawing.Color.White;
            this.mTank.TankWidth = 1;
            this.mTank.TicksCount = 12;
            this.mTank.TicksLenght = 10;
            this.mTank.TicksPosition = PerpetuumSoft.Widgets.SliderElementsPosition.BottomRight;
            this.mTank.Value = 50;
            this.mTank.WarningColor = System.Drawing.SystemColors.ControlText;
            this.mTank.WarningValue = 30;

            // mLblLiquidLevel
            this.mLblLiquidLevel.Location = new System.Drawing.Point(48, 358);
            this.mLblLiquidLevel.Name = "mLblLiquidLevel";
            this.mLblLiquidLevel.Size = new System.Drawing.Size(71, 24);
            this.mLblLiquidLevel.TabIndex = 8;
            this.mLblLiquidLevel.TextAlign = System.Drawing.ContentAlignment.TopRight;

            // mLblPressure
            this.mLblPressure.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mLblPressure.ForeColor = System.Drawing.Color.Black;
            this.mLblPressure.Location = new System.Drawing.Point(59, 89);
            this.mLblPressure.Name = "mLblPressure";
            this.mLblPressure.Size = new System.Drawing.Size(72, 30);
            this.mLblPressure.TabIndex = 9;

            // mPanelTank
            this.mPanelTank.Controls.Add(this.mTank);
            this.mPanelTank.Location = new System.Drawing.Point(48, 18);
            this.mPanelTank.Name = "mPanelTank";
            this.mPanelTank.Size = new System.Drawing.Size(131, 321);
            this.mPanelTank.TabIndex = 10;

            // mLblLevelHeight
            this.mLblLevelHeight.Location = new System.Drawing.Point(121, 358);
            this.mLblLevelHeight.Name = "mLblLevelHeight";
            this.mLblLevelHeight.Size = new System.Drawing.Size(59, 24);
            this.mLblLevelHeight.TabIndex = 11;

            // mLblLevelPropValve
            this.mLblLevelPropValve.AutoSize = true;
            this.mLblLevelPropValve.Location = new System.Drawing.Point(11, 81);
            this.mLblLevelPropValve.Name = "mLblLevelPropValve";
            this.mLblLevelPropValve.Size = new System.Drawing.Size(0, 13);
            this.mLblLevelPropValve.TabIndex = 12;
            this.mLblLevelPropValve.Visible = false;

            // mPanelReceiverTank
            this.mPanelReceiverTank.Controls.Add(this.pipe2);
            this.mPanelReceiverTank.Controls.Add(this.mLblLevelPropValve);
            this.mPanelReceiverTank.Controls.Add(this.mPanelTank);
            this.mPanelReceiverTank.Controls.Add(this.mSupplyValve);
            this.mPanelReceiverTank.Controls.Add(this.pipe1);
            this.mPanelReceiverTank.Controls.Add(this.mLblLiquidLevel);
            this.mPanelReceiverTank.Controls.Add(this.mLblLevelHeight);
            this.mPanelReceiverTank.Location = new System.Drawing.Point(2, 0);
            this.mPanelReceiverTank.Name = "mPanelReceiverTank";
            this.mPanelReceiverTank.Size = new System.Drawing.Size(216, 394);
            this.mPanelReceiverTank.TabIndex = 13;

            // pipe2
            this.pipe2.ActiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe2.BackColor = System.Drawing.Color.White;
            this.pipe2.BarIndent = 0;
            this.pipe2.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.pipe2.DangerColor = System.Drawing.Color.LightSalmon;
            this.pipe2.Enabled = false;
            this.pipe2.InactiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe2.InactiveLedColor = System.Drawing.SystemColors.Menu;
            this.pipe2.IndicatorWidth = 40;
            this.pipe2.Labels = new string[0];
            this.pipe2.Location = new System.Drawing.Point(166, 333);
            this.pipe2.Name = "pipe2";
            this.pipe2.ScaleColor = System.Drawing.Color.Transparent;
            this.pipe2.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.pipe2.Size = new System.Drawing.Size(50, 23);
            this.pipe2.SliderSize = new System.Drawing.Size(50, 50);
            this.pipe2.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.pipe2.TabIndex = 15;
            this.pipe2.Value = 50;

            // pipe1
            this.pipe1.ActiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe1.BackColor = System.Drawing.Color.White;
            this.pipe1.BarIndent = 0;
            this.pipe1.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.pipe1.DangerColor = System.Drawing.Color.LightSalmon;
            this.pipe1.Enabled = false;
            this.pipe1.InactiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe1.InactiveLedColor = System.Drawing.SystemColors.Menu;
            this.pipe1.IndicatorWidth = 40;
            this.pipe1.Labels = new string[0];
            this.pipe1.Location = new System.Drawing.Point(114, 333);
            this.pipe1.Name = "pipe1";
            this.pipe1.ScaleColor = System.Drawing.Color.Transparent;
            this.pipe1.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.pipe1.Size = new System.Drawing.Size(55, 23);
            this.pipe1.SliderSize = new System.Drawing.Size(50, 50);
            this.pipe1.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.pipe1.TabIndex = 14;
            this.pipe1.Value = 50;

            // mPanelSwitch
            this.mPanelSwitch.Controls.Add(this.pipe4);
            this.mPanelSwitch.Controls.Add(this.pipe3);
            this.mPanelSwitch.Controls.Add(this.mPressureValve);
            this.mPanelSwitch.Location = new System.Drawing.Point(221, 0);
            this.mPanelSwitch.Name = "mPanelSwitch";
            this.mPanelSwitch.Size = new System.Drawing.Size(156, 354);
            this.mPanelSwitch.TabIndex = 14;

            // pipe4
            this.pipe4.ActiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe4.BackColor = System.Drawing.Color.White;
            this.pipe4.BarIndent = 0;
            this.pipe4.BarWidth = 1;
            this.pipe4.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.pipe4.DangerColor = System.Drawing.Color.LightSalmon;
            this.pipe4.Enabled = false;
            this.pipe4.InactiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe4.InactiveLedColor = System.Drawing.Color.Silver;
            this.pipe4.Labels = new string[0];
            this.pipe4.Location = new System.Drawing.Point(104, 333);
            this.pipe4.Name = "pipe4";
            this.pipe4.ScaleColor = System.Drawing.Color.Transparent;
            this.pipe4.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.pipe4.Size = new System.Drawing.Size(55, 23);
            this.pipe4.SliderSize = new System.Drawing.Size(50, 50);
            this.pipe4.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.pipe4.TabIndex = 3;
            this.pipe4.Value = 50;

            // pipe3
            this.pipe3.ActiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe3.BackColor = System.Drawing.Color.White;
            this.pipe3.BarIndent = 0;
            this.pipe3.BarWidth = 1;
            this.pipe3.Bevel.Style = PerpetuumSoft.Widgets.BevelStyle.None;
            this.pipe3.DangerColor = System.Drawing.Color.LightSalmon;
            this.pipe3.Enabled = false;
            this.pipe3.InactiveBarColor = System.Drawing.SystemColors.Highlight;
            this.pipe3.InactiveLedColor = System.Drawing.Color.Silver;
            this.pipe3.Labels = new string[0];
            this.pipe3.Location = new System.Drawing.Point(1, 333);
            this.pipe3.Name = "pipe3";
            this.pipe3.ScaleColor = System.Drawing.Color.Transparent;
            this.pipe3.ScaleColorMode = PerpetuumSoft.Widgets.ScaleColorMode.Solid;
            this.pipe3.Size = new System.Drawing.Size(55, 23);
            this.pipe3.SliderSize = new System.Drawing.Size(50, 50);
            this.pipe3.SliderStyle = PerpetuumSoft.Widgets.SliderStyle.Image;
            this.pipe3.TabIndex = 2;
            this.pipe3.Value = 50;

            // mPanelManometer
            this.mPanelManometer.Controls.Add(this.mManometer);
            this.mPanelManometer.Controls.Add(this.mLblPressure);
            this.mPanelManometer.Location = new System.Drawing.Point(221, 357);
            this.mPanelManometer.Name = "mPanelManometer";
            this.mPanelManometer.Size = new System.Drawing.Size(156, 123);
            this.mPanelManometer.TabIndex = 15;

            // Suction
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.mPanelManometer);
            this.Controls.Add(this.mPanelSwitch);
            this.Controls.Add(this.mPanelReceiverTank);
            this.Name = "Suction";
            this.Size = new System.Drawing.Size(382, 484);
            this.mPanelTank.ResumeLayout(false);
            this.mPanelReceiverTank.ResumeLayout(false);
            this.mPanelReceiverTank.PerformLayout();
            this.mPanelSwitch.ResumeLayout(false);
            this.mPanelManometer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
