namespace DRASATOR.IOView
{
    using System.Windows.Forms;

    partial class DTMIOViewV1
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CheckBox checkBoxDI8;
        private CheckBox checkBoxEN;
        private CheckBox checkBoxDI7;
        private CheckBox checkBoxDI6;
        private CheckBox checkBoxDI5;
        private CheckBox checkBoxDI4;
        private CheckBox checkBoxDI3;
        private CheckBox checkBoxDI2;
        private CheckBox checkBoxDI1;
        private CheckBox checkBoxDO8;
        private CheckBox checkBoxDO7;
        private CheckBox checkBoxDO6;
        private CheckBox checkBoxDO5;
        private CheckBox checkBoxDO4;
        private CheckBox checkBoxDO3;
        private CheckBox checkBoxDO2;
        private CheckBox checkBoxDO1;
        private LBSoft.IndustrialCtrls.Buttons.LBButton lbButtonLoadEnableDisable;
        private LBSoft.IndustrialCtrls.Leds.LBLed lbLed1;
        private GroupBox groupBoxDigitalInputs;
        private Label labelDeviceName;
        private ListView listViewIO;
        private ColumnHeader columnHeaderMenuNumber;
        private ColumnHeader columnHeaderValue;
        private CheckBox checkBoxDI9;
        private GroupBox groupBoxDigitalOutputs;
        private CheckBox checkBoxDO10;
        private CheckBox checkBoxDO9;
        private ColumnHeader columnHeaderLabel;
        private ColumnHeader columnHeaderUnit;
        private ComboBox comboBoxDeviceInstances;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxDI8 = new System.Windows.Forms.CheckBox();
            this.checkBoxEN = new System.Windows.Forms.CheckBox();
            this.checkBoxDI7 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI6 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDI1 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO8 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO7 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO6 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO5 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO4 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO3 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO2 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO1 = new System.Windows.Forms.CheckBox();
            this.lbButtonLoadEnableDisable = new LBSoft.IndustrialCtrls.Buttons.LBButton();
            this.lbLed1 = new LBSoft.IndustrialCtrls.Leds.LBLed();
            this.groupBoxDigitalInputs = new System.Windows.Forms.GroupBox();
            this.checkBoxDI9 = new System.Windows.Forms.CheckBox();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.listViewIO = new System.Windows.Forms.ListView();
            this.columnHeaderMenuNumber = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLabel = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUnit = new System.Windows.Forms.ColumnHeader();
            this.groupBoxDigitalOutputs = new System.Windows.Forms.GroupBox();
            this.checkBoxDO10 = new System.Windows.Forms.CheckBox();
            this.checkBoxDO9 = new System.Windows.Forms.CheckBox();
            this.comboBoxDeviceInstances = new System.Windows.Forms.ComboBox();
            this.groupBoxDigitalInputs.SuspendLayout();
            this.groupBoxDigitalOutputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxDI8
            // 
            this.checkBoxDI8.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI8.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDI8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI8.FlatAppearance.BorderSize = 0;
            this.checkBoxDI8.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI8.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI8.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI8.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI8.Location = new System.Drawing.Point(75, 25);
            this.checkBoxDI8.Name = "checkBoxDI8";
            this.checkBoxDI8.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI8.TabIndex = 27;
            this.checkBoxDI8.Text = "DI8";
            this.checkBoxDI8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI8.UseVisualStyleBackColor = true;
            // 
            // checkBoxEN
            // 
            this.checkBoxEN.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxEN.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxEN.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxEN.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxEN.FlatAppearance.BorderSize = 0;
            this.checkBoxEN.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxEN.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxEN.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxEN.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxEN.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxEN.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxEN.Location = new System.Drawing.Point(587, 25);
            this.checkBoxEN.Name = "checkBoxEN";
            this.checkBoxEN.Size = new System.Drawing.Size(56, 56);
            this.checkBoxEN.TabIndex = 26;
            this.checkBoxEN.Text = "EN";
            this.checkBoxEN.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxEN.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI7
            // 
            this.checkBoxDI7.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI7.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDI7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI7.FlatAppearance.BorderSize = 0;
            this.checkBoxDI7.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI7.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI7.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI7.Location = new System.Drawing.Point(139, 25);
            this.checkBoxDI7.Name = "checkBoxDI7";
            this.checkBoxDI7.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI7.TabIndex = 25;
            this.checkBoxDI7.Text = "DI7";
            this.checkBoxDI7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI7.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI6
            // 
            this.checkBoxDI6.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI6.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI6.FlatAppearance.BorderSize = 0;
            this.checkBoxDI6.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI6.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI6.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI6.Location = new System.Drawing.Point(203, 25);
            this.checkBoxDI6.Name = "checkBoxDI6";
            this.checkBoxDI6.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI6.TabIndex = 24;
            this.checkBoxDI6.Text = "DI6";
            this.checkBoxDI6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI6.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI5
            // 
            this.checkBoxDI5.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI5.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI5.FlatAppearance.BorderSize = 0;
            this.checkBoxDI5.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI5.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI5.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI5.Location = new System.Drawing.Point(267, 25);
            this.checkBoxDI5.Name = "checkBoxDI5";
            this.checkBoxDI5.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI5.TabIndex = 23;
            this.checkBoxDI5.Text = "DI5";
            this.checkBoxDI5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI5.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI4
            // 
            this.checkBoxDI4.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI4.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI4.FlatAppearance.BorderSize = 0;
            this.checkBoxDI4.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI4.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI4.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI4.Location = new System.Drawing.Point(331, 25);
            this.checkBoxDI4.Name = "checkBoxDI4";
            this.checkBoxDI4.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI4.TabIndex = 22;
            this.checkBoxDI4.Text = "DI4";
            this.checkBoxDI4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI4.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI3
            // 
            this.checkBoxDI3.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI3.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI3.FlatAppearance.BorderSize = 0;
            this.checkBoxDI3.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI3.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI3.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI3.Location = new System.Drawing.Point(395, 25);
            this.checkBoxDI3.Name = "checkBoxDI3";
            this.checkBoxDI3.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI3.TabIndex = 21;
            this.checkBoxDI3.Text = "DI3";
            this.checkBoxDI3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI3.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI2
            // 
            this.checkBoxDI2.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI2.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI2.FlatAppearance.BorderSize = 0;
            this.checkBoxDI2.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI2.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI2.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI2.Location = new System.Drawing.Point(459, 25);
            this.checkBoxDI2.Name = "checkBoxDI2";
            this.checkBoxDI2.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI2.TabIndex = 20;
            this.checkBoxDI2.Text = "DI2";
            this.checkBoxDI2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI2.UseVisualStyleBackColor = true;
            // 
            // checkBoxDI1
            // 
            this.checkBoxDI1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI1.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDI1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI1.FlatAppearance.BorderSize = 0;
            this.checkBoxDI1.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI1.Location = new System.Drawing.Point(523, 25);
            this.checkBoxDI1.Name = "checkBoxDI1";
            this.checkBoxDI1.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI1.TabIndex = 19;
            this.checkBoxDI1.Text = "DI1";
            this.checkBoxDI1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI1.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO8
            // 
            this.checkBoxDO8.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO8.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO8.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO8.FlatAppearance.BorderSize = 0;
            this.checkBoxDO8.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO8.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO8.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO8.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO8.Location = new System.Drawing.Point(139, 25);
            this.checkBoxDO8.Name = "checkBoxDO8";
            this.checkBoxDO8.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO8.TabIndex = 36;
            this.checkBoxDO8.Text = "R8";
            this.checkBoxDO8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO8.UseVisualStyleBackColor = false;
            // 
            // checkBoxDO7
            // 
            this.checkBoxDO7.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO7.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO7.FlatAppearance.BorderSize = 0;
            this.checkBoxDO7.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO7.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO7.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO7.Location = new System.Drawing.Point(203, 25);
            this.checkBoxDO7.Name = "checkBoxDO7";
            this.checkBoxDO7.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO7.TabIndex = 35;
            this.checkBoxDO7.Text = "R7";
            this.checkBoxDO7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO7.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO6
            // 
            this.checkBoxDO6.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO6.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO6.FlatAppearance.BorderSize = 0;
            this.checkBoxDO6.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO6.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO6.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO6.Location = new System.Drawing.Point(267, 25);
            this.checkBoxDO6.Name = "checkBoxDO6";
            this.checkBoxDO6.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO6.TabIndex = 34;
            this.checkBoxDO6.Text = "R6";
            this.checkBoxDO6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO6.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO5
            // 
            this.checkBoxDO5.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO5.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO5.FlatAppearance.BorderSize = 0;
            this.checkBoxDO5.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO5.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO5.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO5.Location = new System.Drawing.Point(331, 25);
            this.checkBoxDO5.Name = "checkBoxDO5";
            this.checkBoxDO5.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO5.TabIndex = 33;
            this.checkBoxDO5.Text = "R5";
            this.checkBoxDO5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO5.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO4
            // 
            this.checkBoxDO4.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO4.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO4.FlatAppearance.BorderSize = 0;
            this.checkBoxDO4.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO4.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO4.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO4.Location = new System.Drawing.Point(395, 25);
            this.checkBoxDO4.Name = "checkBoxDO4";
            this.checkBoxDO4.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO4.TabIndex = 32;
            this.checkBoxDO4.Text = "R4";
            this.checkBoxDO4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO4.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO3
            // 
            this.checkBoxDO3.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO3.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO3.FlatAppearance.BorderSize = 0;
            this.checkBoxDO3.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO3.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO3.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO3.Location = new System.Drawing.Point(459, 25);
            this.checkBoxDO3.Name = "checkBoxDO3";
            this.checkBoxDO3.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO3.TabIndex = 31;
            this.checkBoxDO3.Text = "R3";
            this.checkBoxDO3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO3.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO2
            // 
            this.checkBoxDO2.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO2.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO2.FlatAppearance.BorderSize = 0;
            this.checkBoxDO2.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO2.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO2.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO2.Location = new System.Drawing.Point(523, 25);
            this.checkBoxDO2.Name = "checkBoxDO2";
            this.checkBoxDO2.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO2.TabIndex = 30;
            this.checkBoxDO2.Text = "R2";
            this.checkBoxDO2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO2.UseVisualStyleBackColor = true;
            // 
            // checkBoxDO1
            // 
            this.checkBoxDO1.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO1.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Green_icon;
            this.checkBoxDO1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO1.FlatAppearance.BorderSize = 0;
            this.checkBoxDO1.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO1.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO1.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO1.Location = new System.Drawing.Point(587, 25);
            this.checkBoxDO1.Name = "checkBoxDO1";
            this.checkBoxDO1.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO1.TabIndex = 29;
            this.checkBoxDO1.Text = "R1";
            this.checkBoxDO1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO1.UseVisualStyleBackColor = true;
            // 
            // lbButtonLoadEnableDisable
            // 
            this.lbButtonLoadEnableDisable.AutoSize = true;
            this.lbButtonLoadEnableDisable.BackColor = System.Drawing.Color.Transparent;
            this.lbButtonLoadEnableDisable.ButtonColor = System.Drawing.Color.LawnGreen;
            this.lbButtonLoadEnableDisable.Font = new System.Drawing.Font("Microsoft Sans Serif", 40F);
            this.lbButtonLoadEnableDisable.Label = "Start";
            this.lbButtonLoadEnableDisable.Location = new System.Drawing.Point(624, 10);
            this.lbButtonLoadEnableDisable.Name = "lbButtonLoadEnableDisable";
            this.lbButtonLoadEnableDisable.Renderer = null;
            this.lbButtonLoadEnableDisable.RepeatInterval = 100;
            this.lbButtonLoadEnableDisable.RepeatState = false;
            this.lbButtonLoadEnableDisable.Size = new System.Drawing.Size(56, 56);
            this.lbButtonLoadEnableDisable.StartRepeatInterval = 500;
            this.lbButtonLoadEnableDisable.State = LBSoft.IndustrialCtrls.Buttons.LBButton.ButtonState.Off;
            this.lbButtonLoadEnableDisable.Style = LBSoft.IndustrialCtrls.Buttons.LBButton.ButtonStyle.Stylized;
            this.lbButtonLoadEnableDisable.TabIndex = 38;
            this.lbButtonLoadEnableDisable.ButtonChangeState += this.lbButtonLoadEnableDisable_ButtonChangeState;
            // 
            // lbLed1
            // 
            this.lbLed1.BackColor = System.Drawing.Color.Transparent;
            this.lbLed1.BlinkInterval = 500;
            this.lbLed1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lbLed1.Label = "Update";
            this.lbLed1.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.Down;
            this.lbLed1.LedColor = System.Drawing.Color.Red;
            this.lbLed1.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed1.Location = new System.Drawing.Point(562, 23);
            this.lbLed1.Name = "lbLed1";
            this.lbLed1.Renderer = null;
            this.lbLed1.Size = new System.Drawing.Size(56, 43);
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed1.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Small;
            this.lbLed1.TabIndex = 43;
            // 
            // groupBoxDigitalInputs
            // 
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI9);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI8);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI1);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI2);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI3);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI4);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI5);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI6);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxDI7);
            this.groupBoxDigitalInputs.Controls.Add(this.checkBoxEN);
            this.groupBoxDigitalInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxDigitalInputs.Location = new System.Drawing.Point(18, 69);
            this.groupBoxDigitalInputs.Name = "groupBoxDigitalInputs";
            this.groupBoxDigitalInputs.Size = new System.Drawing.Size(662, 102);
            this.groupBoxDigitalInputs.TabIndex = 45;
            this.groupBoxDigitalInputs.TabStop = false;
            this.groupBoxDigitalInputs.Text = "Digital Inputs";
            // 
            // checkBoxDI9
            // 
            this.checkBoxDI9.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDI9.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_Disabled_icon;
            this.checkBoxDI9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDI9.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI9.FlatAppearance.BorderSize = 0;
            this.checkBoxDI9.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI9.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI9.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDI9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDI9.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI9.Location = new System.Drawing.Point(13, 25);
            this.checkBoxDI9.Name = "checkBoxDI9";
            this.checkBoxDI9.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDI9.TabIndex = 28;
            this.checkBoxDI9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDI9.UseVisualStyleBackColor = true;
            // 
            // labelDeviceName
            // 
            this.labelDeviceName.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDeviceName.Location = new System.Drawing.Point(18, 19);
            this.labelDeviceName.Name = "labelDeviceName";
            this.labelDeviceName.Size = new System.Drawing.Size(515, 47);
            this.labelDeviceName.TabIndex = 46;
            // 
            // listViewIO
            // 
            this.listViewIO.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listViewIO.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(0)))));
            this.listViewIO.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderMenuNumber,
            this.columnHeaderLabel,
            this.columnHeaderValue,
            this.columnHeaderUnit});
            this.listViewIO.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F);
            this.listViewIO.GridLines = true;
            this.listViewIO.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewIO.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            new System.Windows.Forms.ListViewItem(new string[] {
                        "1-3-2",
                        "Sollwert Regler",
                        "-1,23",
                        "bar"}, -1)});
            this.listViewIO.Location = new System.Drawing.Point(18, 297);
            this.listViewIO.Name = "listViewIO";
            this.listViewIO.Size = new System.Drawing.Size(662, 242);
            this.listViewIO.TabIndex = 46;
            this.listViewIO.UseCompatibleStateImageBehavior = false;
            this.listViewIO.View = System.Windows.Forms.View.Details;
            this.listViewIO.SelectedIndexChanged += new System.EventHandler(this.listViewIO_SelectedIndexChanged);
            // 
            // columnHeaderMenuNumber
            // 
            this.columnHeaderMenuNumber.Text = "Menu";
            this.columnHeaderMenuNumber.Width = 124;
            // 
            // columnHeaderLabel
            // 
            this.columnHeaderLabel.Text = "Name";
            this.columnHeaderLabel.Width = 346;
            // 
            // columnHeaderValue
            // 
            this.columnHeaderValue.Text = "Value";
            this.columnHeaderValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeaderValue.Width = 120;
            // 
            // columnHeaderUnit
            // 
            this.columnHeaderUnit.Text = "Unit";
            this.columnHeaderUnit.Width = 67;
            // 
            // groupBoxDigitalOutputs
            // 
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO10);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO9);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO1);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO2);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO3);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO4);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO5);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO6);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO7);
            this.groupBoxDigitalOutputs.Controls.Add(this.checkBoxDO8);
            this.groupBoxDigitalOutputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxDigitalOutputs.Location = new System.Drawing.Point(18, 177);
            this.groupBoxDigitalOutputs.Name = "groupBoxDigitalOutputs";
            this.groupBoxDigitalOutputs.Size = new System.Drawing.Size(662, 102);
            this.groupBoxDigitalOutputs.TabIndex = 46;
            this.groupBoxDigitalOutputs.TabStop = false;
            this.groupBoxDigitalOutputs.Text = "Digital Outputs";
            // 
            // checkBoxDO10
            // 
            this.checkBoxDO10.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO10.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO10.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO10.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO10.FlatAppearance.BorderSize = 0;
            this.checkBoxDO10.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO10.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO10.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO10.Location = new System.Drawing.Point(13, 25);
            this.checkBoxDO10.Name = "checkBoxDO10";
            this.checkBoxDO10.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO10.TabIndex = 38;
            this.checkBoxDO10.Text = "DO2";
            this.checkBoxDO10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO10.UseVisualStyleBackColor = false;
            // 
            // checkBoxDO9
            // 
            this.checkBoxDO9.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxDO9.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO9.BackgroundImage = global::DRASATOR.DTMPumpDrive2Views.Properties.Resources.Button_Blank_Gray_icon;
            this.checkBoxDO9.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.checkBoxDO9.FlatAppearance.BorderSize = 0;
            this.checkBoxDO9.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO9.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO9.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.checkBoxDO9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkBoxDO9.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO9.Location = new System.Drawing.Point(75, 25);
            this.checkBoxDO9.Name = "checkBoxDO9";
            this.checkBoxDO9.Size = new System.Drawing.Size(56, 56);
            this.checkBoxDO9.TabIndex = 37;
            this.checkBoxDO9.Text = "DO1";
            this.checkBoxDO9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBoxDO9.UseVisualStyleBackColor = false;
            // 
            // comboBoxDeviceInstances
            // 
            this.comboBoxDeviceInstances.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxDeviceInstances.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDeviceInstances.Font = new System.Drawing.Font("Microsoft Sans Serif", 28F);
            this.comboBoxDeviceInstances.FormattingEnabled = true;
            this.comboBoxDeviceInstances.Location = new System.Drawing.Point(18, 10);
            this.comboBoxDeviceInstances.Name = "comboBoxDeviceInstances";
            this.comboBoxDeviceInstances.Size = new System.Drawing.Size(515, 50);
            this.comboBoxDeviceInstances.TabIndex = 47;
            this.comboBoxDeviceInstances.SelectedValueChanged += this.comboBoxDeviceInstances_SelectedValueChanged;
            //
            // DTMIOView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(comboBoxDeviceInstances);
            this.Controls.Add(this.groupBoxDigitalOutputs);
            this.Controls.Add(this.listViewIO);
            this.Controls.Add(this.labelDeviceName);
            this.Controls.Add(this.groupBoxDigitalInputs);
            this.Controls.Add(this.lbLed1);
            this.Controls.Add(this.lbButtonLoadEnableDisable);
            this.DoubleBuffered = true;
            this.Name = "DTMIOView";
            this.Size = new System.Drawing.Size(726, 570);
            this.groupBoxDigitalInputs.ResumeLayout(false);
            this.groupBoxDigitalOutputs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
