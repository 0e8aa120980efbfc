/*
 * Shows the pressure side as labels and three vessel panels. Every state setter stores its value
 * and calls UpdateView, which recomputes colours and visibility from the stored fields, so these
 * properties can be set in any order; PressureUnit is the exception and must come before
 * PressureActual. Edits of the nominal pressure are reported through PressureNominalChangedEvent,
 * raised by the Enter key or by leaving a modified box. PrepareToReleaseDTM2 unhooks both
 * handlers.
 */
namespace DRASATOR.DeviceControlsLib.AbstractDiviceControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Pressure side of the booster life view: the manometer values (actual and nominal pressure),
    /// up to three pressure vessels with their alarm and WSD pulse flags, and the temperature. The
    /// nominal pressure can be edited; Enter or leaving the box raises PressureNominalChangedEvent.
    /// </summary>
    public class Pressure : UserControl
    {
        public delegate void PressureNominalChangedDelegate();
        public event PressureNominalChangedDelegate PressureNominalChangedEvent;

        /// <summary>
        /// Heights of the three layouts. Only the two difference properties use the smaller ones;
        /// the constructor sizes the control to the large one.
        /// </summary>
        private const int MANOMETER_PANEL_HEIGHT = 90;
        private const int SMALL_TANK_PANEL_HEIGHT = 150;
        private const int LARGE_TANK_PANEL_HEIGHT = 210;

        private readonly Label mLblActualText = new Label { Location = new Point(4, 8), Size = new Size(120, 16) };
        private readonly Label mLblActual = new Label { Location = new Point(126, 8), Size = new Size(80, 16) };
        private readonly Label mLblNominalText = new Label { Location = new Point(4, 34), Size = new Size(120, 16) };
        private readonly TextBox mTxtNominal = new TextBox { Location = new Point(126, 30), Size = new Size(60, 20) };
        private readonly Label mLblUnit = new Label { Location = new Point(190, 34), Size = new Size(40, 16) };
        private readonly Label mLblTemperature = new Label { Location = new Point(4, 60), Size = new Size(200, 16) };
        /// <summary>
        /// The vessel panels and their flags are parallel arrays, indexed 0 to 2 for Tank1 to
        /// Tank3.
        /// </summary>
        private readonly Panel[] mTanks = new Panel[3];
        private readonly bool[] mTankError = new bool[3], mTankPulses = new bool[3];
        private int mNumberOfTanks;
        private bool mTemperature, mTemperatureAlarm, mPressureSensorError;
        private string mTemperatureValue = string.Empty, mTemperatureUnit = string.Empty, mPressureUnit = string.Empty;

        public Pressure()
        {
            Size = new Size(240, LARGE_TANK_PANEL_HEIGHT);
            Controls.AddRange(new Control[] { mLblActualText, mLblActual, mLblNominalText, mTxtNominal, mLblUnit, mLblTemperature });
            for (int i = 0; i < mTanks.Length; i++)
            {
                // Panels sit 56 pixels apart: x = 4, 60 and 116 for vessels 1 to 3.
                mTanks[i] = new Panel { Location = new Point(4 + i * 56, 84), Size = new Size(48, 100), BorderStyle = BorderStyle.FixedSingle };
                Controls.Add(mTanks[i]);
            }
            mTxtNominal.KeyDown += TxtNominal_KeyDown;
            mTxtNominal.Leave += TxtNominal_Leave;
            // Applies the initial state, which hides all three vessels because mNumberOfTanks
            // starts at 0.
            UpdateView();
        }

        public string PressureActualText { get => mLblActualText.Text; set => mLblActualText.Text = value; }
        public string PressureNominalText { get => mLblNominalText.Text; set => mLblNominalText.Text = value; }
        /// <summary>
        /// The unit is appended when the value is set, so PressureUnit must be set first; the
        /// getter returns the text with that unit, for example "3.5 bar".
        /// </summary>
        public string PressureActual { get => mLblActual.Text; set => mLblActual.Text = value + " " + mPressureUnit; }
        public string PressureNominal { get => mTxtNominal.Text; set => mTxtNominal.Text = value; }
        public string PressureUnit { get => mPressureUnit; set { mPressureUnit = value ?? string.Empty; mLblUnit.Text = mPressureUnit; } }
        public bool PressureSensorError { get => mPressureSensorError; set { mPressureSensorError = value; UpdateView(); } }

        /// <summary>Number of pressure vessels shown, 0 to 3.</summary>
        public int NumberOfTanks { get => mNumberOfTanks; set { mNumberOfTanks = Math.Max(0, Math.Min(3, value)); UpdateView(); } }
        public bool Temperature { get => mTemperature; set { mTemperature = value; UpdateView(); } }
        public string TemperatureValue { get => mTemperatureValue; set { mTemperatureValue = value ?? string.Empty; UpdateView(); } }
        public string TemperatureUnit { get => mTemperatureUnit; set { mTemperatureUnit = value ?? string.Empty; UpdateView(); } }
        public bool TemperatureAlarm { get => mTemperatureAlarm; set { mTemperatureAlarm = value; UpdateView(); } }

        public bool Tank1Error { get => mTankError[0]; set { mTankError[0] = value; UpdateView(); } }
        public bool Tank2Error { get => mTankError[1]; set { mTankError[1] = value; UpdateView(); } }
        public bool Tank3Error { get => mTankError[2]; set { mTankError[2] = value; UpdateView(); } }
        public bool Tank1WsdPulses { get => mTankPulses[0]; set { mTankPulses[0] = value; UpdateView(); } }
        public bool Tank2WsdPulses { get => mTankPulses[1]; set { mTankPulses[1] = value; UpdateView(); } }
        public bool Tank3WsdPulses { get => mTankPulses[2]; set { mTankPulses[2] = value; UpdateView(); } }

        /// <summary>How much higher the large-vessel layout is than the manometer-only layout.</summary>
        public int PanelLargeTankToManometerDifference => LARGE_TANK_PANEL_HEIGHT - MANOMETER_PANEL_HEIGHT;

        /// <summary>How much higher the large-vessel layout is than the single small vessel layout.</summary>
        public int PanelLargeTankToSmallTankDifference => LARGE_TANK_PANEL_HEIGHT - SMALL_TANK_PANEL_HEIGHT;

        private void UpdateView()
        {
            // The control's own BackColor is the normal colour, so clearing an error restores it.
            mLblActual.BackColor = mPressureSensorError ? Color.Red : BackColor;
            mLblTemperature.Visible = mTemperature;
            mLblTemperature.Text = mTemperatureValue + " " + mTemperatureUnit;
            mLblTemperature.BackColor = mTemperatureAlarm ? Color.Red : BackColor;
            for (int i = 0; i < mTanks.Length; i++)
            {
                // Example: NumberOfTanks 2 shows panels 0 and 1 and hides panel 2, whose flags
                // still decide its colour.
                mTanks[i].Visible = i < mNumberOfTanks;
                // An error outranks WSD pulses: error gives red, otherwise pulses give light blue,
                // otherwise white.
                mTanks[i].BackColor = mTankError[i] ? Color.Red : mTankPulses[i] ? Color.LightSkyBlue : Color.White;
            }
        }

        private void TxtNominal_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter raises the event whether or not the text changed and leaves Modified as it is,
            // so leaving the box after an edit raises the event once more.
            if (e.KeyCode == Keys.Enter)
            {
                PressureNominalChangedEvent?.Invoke();
            }
        }

        private void TxtNominal_Leave(object sender, EventArgs e)
        {
            // Modified is set by edits in the box; leaving an unchanged box raises nothing.
            if (mTxtNominal.Modified)
            {
                // Cleared first, so leaving again without a new edit raises nothing.
                mTxtNominal.Modified = false;
                PressureNominalChangedEvent?.Invoke();
            }
        }

        /// <summary>
        /// After this call, neither Enter nor leaving the box raises PressureNominalChangedEvent.
        /// </summary>
        public void PrepareToReleaseDTM2()
        {
            mTxtNominal.KeyDown -= TxtNominal_KeyDown;
            mTxtNominal.Leave -= TxtNominal_Leave;
        }
    }
}
