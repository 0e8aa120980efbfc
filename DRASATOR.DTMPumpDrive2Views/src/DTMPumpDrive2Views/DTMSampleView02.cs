/*
 * Shows a UserControl with two rows of ten lamps and a read-only panel for the first analog input.
 * The constructor builds the controls and keeps the view model. InitDtm2 initializes that view
 * model with the parameter data set and collects each lamp row into an array in bit order.
 * UpdateIO then reads one info string and two parameter words through the view model and sets each
 * lamp from one bit. InitDtm2 must succeed before UpdateIO runs, or the arrays stay null.
 */
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using LBSoft.IndustrialCtrls.Leds;
using LBSoft.IndustrialCtrls.Meters;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMPumpDrive2Views
{
    /// <summary>
    /// Commissioning view with two rows of ten lamps fed bit by bit from two device status words,
    /// plus a panel for the first analog input.
    /// </summary>
    public class DTMSampleView02 : UserControl, IDtm2Component
    {
        /// <summary>
        /// InitializeComponent never assigns this container, so Dispose only reaches the base call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Control members
        /// <summary>
        /// Set only in the constructor. UpdateIO reads the info string and both status words from
        /// it.
        /// </summary>
        private readonly DTMCommonViewViewModel mDTMSampleViewViewModel;
        private LBLed lbLed2_10;
        private LBLed lbLed2_9;
        private LBLed lbLed2_8;
        private LBLed lbLed2_7;
        private LBLed lbLed2_6;
        private LBLed lbLed2_5;
        private LBLed lbLed2_4;
        private LBLed lbLed2_3;
        private LBLed lbLed2_2;
        private LBLed lbLed2_1;
        private LBLed lbLedDIO10;
        private LBLed lbLedDIO9;
        private LBLed lbLedDIO8;
        private LBLed lbLedDIO7;
        private LBLed lbLedDIO6;
        private LBLed lbLedDIO5;
        private LBLed lbLedDIO4;
        private LBLed lbLedDIO3;
        private LBLed lbLedDIO2;
        private LBLed lbLedDIO1;
        /// <summary>
        /// Stays null until InitDtm2 gets past the view model Init call.
        /// </summary>
        private LBLed[] mLedsInputs;
        private LBLed[] mLedsOutputs;
        private System.Windows.Forms.GroupBox groupBoxAnalogInput1;
        private System.Windows.Forms.Label labelText3;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox2;
        /// <summary>
        /// Starts at 0 with format "00.0", unsigned.
        /// </summary>
        private LBDigitalMeter lbDigitalMeterAnalogIn1;
        private System.Windows.Forms.TextBox textBox1;
        #endregion
        #region methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.lbLed2_10 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_9 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_8 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_7 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_6 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_5 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_4 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_3 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_2 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLed2_1 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO10 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO9 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO8 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO7 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO6 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO5 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO4 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO3 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO2 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.lbLedDIO1 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.groupBoxAnalogInput1 = new System.Windows.Forms.GroupBox();
            this.labelText3 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.lbDigitalMeterAnalogIn1 = new LBSoft.IndustrialCtrls.Meters.LBDigitalMeter();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.groupBoxAnalogInput1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbLed2_10
            // 
            this.lbLed2_10.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_10.BlinkInterval = 500;
            this.lbLed2_10.Label = "DI10";
            this.lbLed2_10.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_10.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_10.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_10.Location = new System.Drawing.Point(383, 79);
            this.lbLed2_10.Name = "lbLed2_10";
            this.lbLed2_10.Renderer = null;
            this.lbLed2_10.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_10.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_10.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_10.TabIndex = 86;
            // 
            // lbLed2_9
            // 
            this.lbLed2_9.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_9.BlinkInterval = 500;
            this.lbLed2_9.Label = "DI9";
            this.lbLed2_9.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_9.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_9.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_9.Location = new System.Drawing.Point(343, 79);
            this.lbLed2_9.Name = "lbLed2_9";
            this.lbLed2_9.Renderer = null;
            this.lbLed2_9.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_9.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_9.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_9.TabIndex = 85;
            // 
            // lbLed2_8
            // 
            this.lbLed2_8.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_8.BlinkInterval = 500;
            this.lbLed2_8.Label = "DI8";
            this.lbLed2_8.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_8.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_8.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_8.Location = new System.Drawing.Point(303, 79);
            this.lbLed2_8.Name = "lbLed2_8";
            this.lbLed2_8.Renderer = null;
            this.lbLed2_8.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_8.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_8.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_8.TabIndex = 84;
            // 
            // lbLed2_7
            // 
            this.lbLed2_7.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_7.BlinkInterval = 500;
            this.lbLed2_7.Label = "DI7";
            this.lbLed2_7.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_7.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_7.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_7.Location = new System.Drawing.Point(263, 79);
            this.lbLed2_7.Name = "lbLed2_7";
            this.lbLed2_7.Renderer = null;
            this.lbLed2_7.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_7.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_7.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_7.TabIndex = 83;
            // 
            // lbLed2_6
            // 
            this.lbLed2_6.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_6.BlinkInterval = 500;
            this.lbLed2_6.Label = "DI6";
            this.lbLed2_6.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_6.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_6.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_6.Location = new System.Drawing.Point(223, 79);
            this.lbLed2_6.Name = "lbLed2_6";
            this.lbLed2_6.Renderer = null;
            this.lbLed2_6.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_6.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_6.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_6.TabIndex = 82;
            // 
            // lbLed2_5
            // 
            this.lbLed2_5.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_5.BlinkInterval = 500;
            this.lbLed2_5.Label = "DI5";
            this.lbLed2_5.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_5.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_5.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_5.Location = new System.Drawing.Point(183, 79);
            this.lbLed2_5.Name = "lbLed2_5";
            this.lbLed2_5.Renderer = null;
            this.lbLed2_5.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_5.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_5.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_5.TabIndex = 81;
            // 
            // lbLed2_4
            // 
            this.lbLed2_4.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_4.BlinkInterval = 500;
            this.lbLed2_4.Label = "DI4";
            this.lbLed2_4.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_4.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_4.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_4.Location = new System.Drawing.Point(143, 79);
            this.lbLed2_4.Name = "lbLed2_4";
            this.lbLed2_4.Renderer = null;
            this.lbLed2_4.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_4.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_4.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_4.TabIndex = 80;
            // 
            // lbLed2_3
            // 
            this.lbLed2_3.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_3.BlinkInterval = 500;
            this.lbLed2_3.Label = "DI3";
            this.lbLed2_3.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_3.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_3.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_3.Location = new System.Drawing.Point(103, 79);
            this.lbLed2_3.Name = "lbLed2_3";
            this.lbLed2_3.Renderer = null;
            this.lbLed2_3.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_3.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_3.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_3.TabIndex = 79;
            // 
            // lbLed2_2
            // 
            this.lbLed2_2.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_2.BlinkInterval = 500;
            this.lbLed2_2.Label = "DI2";
            this.lbLed2_2.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_2.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_2.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_2.Location = new System.Drawing.Point(63, 79);
            this.lbLed2_2.Name = "lbLed2_2";
            this.lbLed2_2.Renderer = null;
            this.lbLed2_2.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_2.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_2.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_2.TabIndex = 78;
            // 
            // lbLed2_1
            // 
            this.lbLed2_1.BackColor = System.Drawing.Color.Transparent;
            this.lbLed2_1.BlinkInterval = 500;
            this.lbLed2_1.Label = "DI1";
            this.lbLed2_1.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLed2_1.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLed2_1.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed2_1.Location = new System.Drawing.Point(23, 79);
            this.lbLed2_1.Name = "lbLed2_1";
            this.lbLed2_1.Renderer = null;
            this.lbLed2_1.Size = new System.Drawing.Size(34, 38);
            this.lbLed2_1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed2_1.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square3D;
            this.lbLed2_1.TabIndex = 77;
            // 
            // lbLedDIO10
            // 
            this.lbLedDIO10.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO10.BlinkInterval = 500;
            this.lbLedDIO10.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO10.Label = "DI10";
            this.lbLedDIO10.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO10.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO10.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO10.Location = new System.Drawing.Point(383, 35);
            this.lbLedDIO10.Name = "lbLedDIO10";
            this.lbLedDIO10.Renderer = null;
            this.lbLedDIO10.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO10.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO10.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO10.TabIndex = 76;
            // 
            // lbLedDIO9
            // 
            this.lbLedDIO9.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO9.BlinkInterval = 500;
            this.lbLedDIO9.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO9.Label = "DI9";
            this.lbLedDIO9.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO9.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO9.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO9.Location = new System.Drawing.Point(343, 35);
            this.lbLedDIO9.Name = "lbLedDIO9";
            this.lbLedDIO9.Renderer = null;
            this.lbLedDIO9.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO9.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO9.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO9.TabIndex = 75;
            // 
            // lbLedDIO8
            // 
            this.lbLedDIO8.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO8.BlinkInterval = 500;
            this.lbLedDIO8.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO8.Label = "DI8";
            this.lbLedDIO8.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO8.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO8.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO8.Location = new System.Drawing.Point(303, 35);
            this.lbLedDIO8.Name = "lbLedDIO8";
            this.lbLedDIO8.Renderer = null;
            this.lbLedDIO8.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO8.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO8.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO8.TabIndex = 74;
            // 
            // lbLedDIO7
            // 
            this.lbLedDIO7.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO7.BlinkInterval = 500;
            this.lbLedDIO7.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO7.Label = "DI7";
            this.lbLedDIO7.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO7.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO7.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO7.Location = new System.Drawing.Point(263, 35);
            this.lbLedDIO7.Name = "lbLedDIO7";
            this.lbLedDIO7.Renderer = null;
            this.lbLedDIO7.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO7.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO7.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO7.TabIndex = 73;
            // 
            // lbLedDIO6
            // 
            this.lbLedDIO6.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO6.BlinkInterval = 500;
            this.lbLedDIO6.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO6.Label = "DI6";
            this.lbLedDIO6.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO6.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO6.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO6.Location = new System.Drawing.Point(223, 35);
            this.lbLedDIO6.Name = "lbLedDIO6";
            this.lbLedDIO6.Renderer = null;
            this.lbLedDIO6.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO6.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO6.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO6.TabIndex = 72;
            // 
            // lbLedDIO5
            // 
            this.lbLedDIO5.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO5.BlinkInterval = 500;
            this.lbLedDIO5.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO5.Label = "DI5";
            this.lbLedDIO5.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO5.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO5.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO5.Location = new System.Drawing.Point(183, 35);
            this.lbLedDIO5.Name = "lbLedDIO5";
            this.lbLedDIO5.Renderer = null;
            this.lbLedDIO5.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO5.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO5.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO5.TabIndex = 71;
            // 
            // lbLedDIO4
            // 
            this.lbLedDIO4.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO4.BlinkInterval = 500;
            this.lbLedDIO4.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO4.Label = "DI4";
            this.lbLedDIO4.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO4.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO4.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO4.Location = new System.Drawing.Point(143, 35);
            this.lbLedDIO4.Name = "lbLedDIO4";
            this.lbLedDIO4.Renderer = null;
            this.lbLedDIO4.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO4.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO4.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO4.TabIndex = 70;
            // 
            // lbLedDIO3
            // 
            this.lbLedDIO3.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO3.BlinkInterval = 500;
            this.lbLedDIO3.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO3.Label = "DI3";
            this.lbLedDIO3.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO3.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO3.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO3.Location = new System.Drawing.Point(103, 35);
            this.lbLedDIO3.Name = "lbLedDIO3";
            this.lbLedDIO3.Renderer = null;
            this.lbLedDIO3.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO3.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO3.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO3.TabIndex = 69;
            // 
            // lbLedDIO2
            // 
            this.lbLedDIO2.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO2.BlinkInterval = 500;
            this.lbLedDIO2.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO2.Label = "DI2";
            this.lbLedDIO2.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO2.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO2.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO2.Location = new System.Drawing.Point(63, 35);
            this.lbLedDIO2.Name = "lbLedDIO2";
            this.lbLedDIO2.Renderer = null;
            this.lbLedDIO2.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO2.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO2.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO2.TabIndex = 68;
            // 
            // lbLedDIO1
            // 
            this.lbLedDIO1.BackColor = System.Drawing.Color.Transparent;
            this.lbLedDIO1.BlinkInterval = 500;
            this.lbLedDIO1.BorderStyle = BorderStyle.FixedSingle;
            this.lbLedDIO1.Label = "DI1";
            this.lbLedDIO1.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.BottomCenter;
            this.lbLedDIO1.LedColor = System.Drawing.Color.LawnGreen;
            this.lbLedDIO1.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLedDIO1.Location = new System.Drawing.Point(23, 35);
            this.lbLedDIO1.Name = "lbLedDIO1";
            this.lbLedDIO1.Renderer = null;
            this.lbLedDIO1.Size = new System.Drawing.Size(34, 38);
            this.lbLedDIO1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLedDIO1.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Square;
            this.lbLedDIO1.TabIndex = 67;
            // 
            // groupBoxAnalogInput1
            // 
            this.groupBoxAnalogInput1.Controls.Add(this.labelText3);
            this.groupBoxAnalogInput1.Controls.Add(this.textBox4);
            this.groupBoxAnalogInput1.Controls.Add(this.textBox3);
            this.groupBoxAnalogInput1.Controls.Add(this.textBox2);
            this.groupBoxAnalogInput1.Controls.Add(this.lbDigitalMeterAnalogIn1);
            this.groupBoxAnalogInput1.Controls.Add(this.textBox1);
            this.groupBoxAnalogInput1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.groupBoxAnalogInput1.Location = new System.Drawing.Point(23, 144);
            this.groupBoxAnalogInput1.Name = "groupBoxAnalogInput1";
            this.groupBoxAnalogInput1.Size = new System.Drawing.Size(405, 219);
            this.groupBoxAnalogInput1.TabIndex = 87;
            this.groupBoxAnalogInput1.TabStop = false;
            this.groupBoxAnalogInput1.Text = "Analog Input 1";
            // 
            // labelText3
            // 
            this.labelText3.Location = new System.Drawing.Point(7, 119);
            this.labelText3.Name = "labelText3";
            this.labelText3.Size = new System.Drawing.Size(226, 36);
            this.labelText3.TabIndex = 45;
            // 
            // textBox4
            // 
            this.textBox4.BackColor = System.Drawing.Color.Orange;
            this.textBox4.Font = new System.Drawing.Font("Quartz MS", 18F);
            this.textBox4.ForeColor = System.Drawing.Color.Black;
            this.textBox4.Location = new System.Drawing.Point(238, 161);
            this.textBox4.Name = "textBox4";
            this.textBox4.ReadOnly = true;
            this.textBox4.Size = new System.Drawing.Size(85, 36);
            this.textBox4.TabIndex = 44;
            this.textBox4.Text = "-0,4";
            this.textBox4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBox3
            // 
            this.textBox3.BackColor = System.Drawing.Color.Orange;
            this.textBox3.Font = new System.Drawing.Font("Quartz MS", 18F);
            this.textBox3.ForeColor = System.Drawing.Color.Black;
            this.textBox3.Location = new System.Drawing.Point(238, 119);
            this.textBox3.Name = "textBox3";
            this.textBox3.ReadOnly = true;
            this.textBox3.Size = new System.Drawing.Size(85, 36);
            this.textBox3.TabIndex = 43;
            this.textBox3.Text = "0";
            this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBox2
            // 
            this.textBox2.BackColor = System.Drawing.Color.Black;
            this.textBox2.Font = new System.Drawing.Font("Quartz MS", 18F);
            this.textBox2.ForeColor = System.Drawing.Color.LawnGreen;
            this.textBox2.Location = new System.Drawing.Point(238, 71);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(85, 36);
            this.textBox2.TabIndex = 42;
            this.textBox2.Text = "0";
            this.textBox2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lbDigitalMeterAnalogIn1
            // 
            this.lbDigitalMeterAnalogIn1.BackColor = System.Drawing.Color.Orange;
            this.lbDigitalMeterAnalogIn1.ForeColor = System.Drawing.Color.Black;
            this.lbDigitalMeterAnalogIn1.Format = "00.0";
            this.lbDigitalMeterAnalogIn1.Location = new System.Drawing.Point(11, 25);
            this.lbDigitalMeterAnalogIn1.Name = "lbDigitalMeterAnalogIn1";
            this.lbDigitalMeterAnalogIn1.Renderer = null;
            this.lbDigitalMeterAnalogIn1.Signed = false;
            this.lbDigitalMeterAnalogIn1.Size = new System.Drawing.Size(172, 82);
            this.lbDigitalMeterAnalogIn1.TabIndex = 39;
            this.lbDigitalMeterAnalogIn1.Value = ((double)(0));
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.Black;
            this.textBox1.Font = new System.Drawing.Font("Quartz MS", 18F);
            this.textBox1.ForeColor = System.Drawing.Color.Red;
            this.textBox1.Location = new System.Drawing.Point(238, 25);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(85, 36);
            this.textBox1.TabIndex = 41;
            this.textBox1.Text = "0";
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // DTMSampleView02
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxAnalogInput1);
            this.Controls.Add(this.lbLed2_10);
            this.Controls.Add(this.lbLed2_9);
            this.Controls.Add(this.lbLed2_8);
            this.Controls.Add(this.lbLed2_7);
            this.Controls.Add(this.lbLed2_6);
            this.Controls.Add(this.lbLed2_5);
            this.Controls.Add(this.lbLed2_4);
            this.Controls.Add(this.lbLed2_3);
            this.Controls.Add(this.lbLed2_2);
            this.Controls.Add(this.lbLed2_1);
            this.Controls.Add(this.lbLedDIO10);
            this.Controls.Add(this.lbLedDIO9);
            this.Controls.Add(this.lbLedDIO8);
            this.Controls.Add(this.lbLedDIO7);
            this.Controls.Add(this.lbLedDIO6);
            this.Controls.Add(this.lbLedDIO5);
            this.Controls.Add(this.lbLedDIO4);
            this.Controls.Add(this.lbLedDIO3);
            this.Controls.Add(this.lbLedDIO2);
            this.Controls.Add(this.lbLedDIO1);
            this.Name = "DTMSampleView02";
            this.Size = new System.Drawing.Size(902, 581);
            this.groupBoxAnalogInput1.ResumeLayout(false);
            this.groupBoxAnalogInput1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Builds the controls first so the lamp fields exist before InitDtm2 puts them in arrays.
        /// The view model is only stored here; Init runs later in InitDtm2.
        /// </summary>
        public DTMSampleView02(DTMCommonViewViewModel dtmSampleViewViewModel)
        {
            InitializeComponent();

            mDTMSampleViewViewModel = dtmSampleViewViewModel;
        }

        #region IDtm2Component Members

        public List<IDtm2Component> Childs
        {
            // This view has no child components, and every call returns a new empty list.
            get { return new List<IDtm2Component>(); }
        }

        /// <summary>
        /// The cast to IGlobalParameterDataSet throws if the data set is another type. The empty
        /// catch swallows that exception, so the view stays up but its lamp arrays stay unset.
        /// </summary>
        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            try
            {
                // Runs before the arrays are built, so any exception here also leaves both arrays
                // null.
                this.mDTMSampleViewViewModel.Init((IGlobalParameterDataSet)dataSet);


                // Array order is the bit order: index 0 is bit 0. Reordering these lists remaps
                // every lamp. Both arrays must exist before UpdateIO runs.
                this.mLedsInputs = new LBLed[] { this.lbLedDIO1, this.lbLedDIO2, this.lbLedDIO3, this.lbLedDIO4, this.lbLedDIO5, this.lbLedDIO6, this.lbLedDIO7, this.lbLedDIO8, this.lbLedDIO9, this.lbLedDIO10 };
                this.mLedsOutputs = new LBLed[] { this.lbLed2_1, this.lbLed2_2, this.lbLed2_3, this.lbLed2_4, this.lbLed2_5, this.lbLed2_6, this.lbLed2_7, this.lbLed2_8, this.lbLed2_9, this.lbLed2_10 };



            }
            catch
            {
                
                
            }

        }




        public void OnlineStateChanged(bool isOnline)
        {
        }

        public void PrepareToReleaseDTM2()
        {
        }
        #endregion

        /// <summary>
        /// Any exception stops the update silently. This includes a null array, a null info string
        /// or a failed parameter read. Lamps already written keep their new state.
        /// </summary>
        private void UpdateIO()
        {
            try
            {
                // The info string is read once and used for both rows.
                string Visible = mDTMSampleViewViewModel.GetInfo(142, "%Visible%", null);
                // Only bits 0 to 9 are read, because each array has ten entries. Higher bits are
                // ignored.
                uint inputBits = mDTMSampleViewViewModel.GetUINTParameter(430);
                for (int i = 0; i < mLedsInputs.Length; i++)
                {
                    // When the info string reads "false", indices 5 to 7 (DI6 to DI8) are greyed
                    // and hidden, but their state is still written. Nothing here makes them
                    // visible again.
                    if ((Visible.ToLower() == "false") && (i > 4) && (i < 8))
                    {
                        // The colour is changed before the lamp is hidden, so it is already grey
                        // if it is shown again.
                        this.mLedsInputs[i].LedColor = System.Drawing.Color.LightGray;
                        this.mLedsInputs[i].Visible = false;
                    }
                    // Bit i of parameter 430 drives lamp i, so 0x05 lights DI1 and DI3 and leaves
                    // the rest off.
                    this.mLedsInputs[i].State = (((inputBits) & (0x00000001 << i)) == 0) ? LBLed.LedState.Off : LBLed.LedState.On;

                }
                // Read only after the input loop finishes. A failure in that loop leaves every
                // output lamp unchanged.
                uint outputBits = mDTMSampleViewViewModel.GetUINTParameter(431);
                for (int i = 0; i < mLedsOutputs.Length; i++)
                {
                    // Outputs handle this case differently: indices 2 to 7 are only disabled, not
                    // hidden.
                    if ((Visible.ToLower() == "false") && (i > 1) && (i < 8))
                    {
                        // Enabled is never set back to true here, so a later info string that is
                        // not "false" does not re-enable these lamps.
                        this.mLedsOutputs[i].Enabled = false;

                    }
                    // Same bit mapping as the inputs, taken from parameter 431.
                    this.mLedsOutputs[i].State = (((outputBits) & (0x00000001 << i)) == 0) ? LBLed.LedState.Off : LBLed.LedState.On;
                }
            }
            catch (Exception)
            {
                
                
            }
        }
    }
}
