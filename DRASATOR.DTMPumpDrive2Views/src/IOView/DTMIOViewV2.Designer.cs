namespace DRASATOR.IOView
{
    partial class DTMIOViewV2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "1-3-2",
            "Sollwert Regler",
            "-1,23",
            "bar"}, -1);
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
            this.labelSettingsDI8 = new System.Windows.Forms.Label();
            this.labelSettingsDI7 = new System.Windows.Forms.Label();
            this.labelSettingsDI6 = new System.Windows.Forms.Label();
            this.labelSettingsDI5 = new System.Windows.Forms.Label();
            this.labelSettingsDI4 = new System.Windows.Forms.Label();
            this.labelSettingsDI3 = new System.Windows.Forms.Label();
            this.labelSettingsDI2 = new System.Windows.Forms.Label();
            this.labelSettingsDI1 = new System.Windows.Forms.Label();
            this.labelSettingsEN = new System.Windows.Forms.Label();
            this.labelDeviceName = new System.Windows.Forms.Label();
            this.listViewIO = new System.Windows.Forms.ListView();
            this.columnHeaderMenuNumber = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderLabel = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderValue = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUnit = new System.Windows.Forms.ColumnHeader();
            this.groupBoxDigitalOutputs = new System.Windows.Forms.GroupBox();
            this.labelSettingsDO2 = new System.Windows.Forms.Label();
            this.labelSettingsDO1 = new System.Windows.Forms.Label();
            this.labelSettingsR8 = new System.Windows.Forms.Label();
            this.labelSettingsR7 = new System.Windows.Forms.Label();
            this.labelSettingsR6 = new System.Windows.Forms.Label();
            this.labelSettingsR5 = new System.Windows.Forms.Label();
            this.labelSettingsR4 = new System.Windows.Forms.Label();
            this.labelSettingsR3 = new System.Windows.Forms.Label();
            this.labelSettingsR2 = new System.Windows.Forms.Label();
            this.labelSettingsR1 = new System.Windows.Forms.Label();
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
            this.checkBoxDI8.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI8.Location = new System.Drawing.Point(13, 312);
            this.checkBoxDI8.Name = "checkBoxDI8";
            this.checkBoxDI8.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxEN.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxEN.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxEN.Location = new System.Drawing.Point(13, 25);
            this.checkBoxEN.Name = "checkBoxEN";
            this.checkBoxEN.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI7.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI7.Location = new System.Drawing.Point(13, 276);
            this.checkBoxDI7.Name = "checkBoxDI7";
            this.checkBoxDI7.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI6.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI6.Location = new System.Drawing.Point(13, 240);
            this.checkBoxDI6.Name = "checkBoxDI6";
            this.checkBoxDI6.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI5.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI5.Location = new System.Drawing.Point(13, 203);
            this.checkBoxDI5.Name = "checkBoxDI5";
            this.checkBoxDI5.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI4.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI4.Location = new System.Drawing.Point(13, 167);
            this.checkBoxDI4.Name = "checkBoxDI4";
            this.checkBoxDI4.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI3.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI3.Location = new System.Drawing.Point(13, 131);
            this.checkBoxDI3.Name = "checkBoxDI3";
            this.checkBoxDI3.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI2.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI2.Location = new System.Drawing.Point(13, 95);
            this.checkBoxDI2.Name = "checkBoxDI2";
            this.checkBoxDI2.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDI1.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDI1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDI1.Location = new System.Drawing.Point(13, 59);
            this.checkBoxDI1.Name = "checkBoxDI1";
            this.checkBoxDI1.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO8.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO8.Location = new System.Drawing.Point(15, 276);
            this.checkBoxDO8.Name = "checkBoxDO8";
            this.checkBoxDO8.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO7.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO7.Location = new System.Drawing.Point(15, 239);
            this.checkBoxDO7.Name = "checkBoxDO7";
            this.checkBoxDO7.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO6.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO6.Location = new System.Drawing.Point(15, 203);
            this.checkBoxDO6.Name = "checkBoxDO6";
            this.checkBoxDO6.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO5.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO5.Location = new System.Drawing.Point(15, 167);
            this.checkBoxDO5.Name = "checkBoxDO5";
            this.checkBoxDO5.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO4.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO4.Location = new System.Drawing.Point(15, 131);
            this.checkBoxDO4.Name = "checkBoxDO4";
            this.checkBoxDO4.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO3.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO3.Location = new System.Drawing.Point(15, 95);
            this.checkBoxDO3.Name = "checkBoxDO3";
            this.checkBoxDO3.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO2.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO2.Location = new System.Drawing.Point(15, 59);
            this.checkBoxDO2.Name = "checkBoxDO2";
            this.checkBoxDO2.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO1.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO1.Location = new System.Drawing.Point(15, 25);
            this.checkBoxDO1.Name = "checkBoxDO1";
            this.checkBoxDO1.Size = new System.Drawing.Size(30, 30);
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
            this.lbButtonLoadEnableDisable.State = LBSoft.IndustrialCtrls.Buttons.LBButton.ButtonState.Normal;
            this.lbButtonLoadEnableDisable.Style = LBSoft.IndustrialCtrls.Buttons.LBButton.ButtonStyle.Rectangular;
            this.lbButtonLoadEnableDisable.TabIndex = 38;
            this.lbButtonLoadEnableDisable.ButtonChangeState += new LBSoft.IndustrialCtrls.Buttons.ButtonChangeState(this.lbButtonLoadEnableDisable_ButtonChangeState);
            // 
            // lbLed1
            // 
            this.lbLed1.BackColor = System.Drawing.Color.Transparent;
            this.lbLed1.BlinkInterval = 500;
            this.lbLed1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.lbLed1.Label = "Update";
            this.lbLed1.LabelPosition = LBSoft.IndustrialCtrls.Leds.LBLed.LedLabelPosition.Bottom;
            this.lbLed1.LedColor = System.Drawing.Color.Red;
            this.lbLed1.LedSize = new System.Drawing.SizeF(20F, 20F);
            this.lbLed1.Location = new System.Drawing.Point(562, 23);
            this.lbLed1.Name = "lbLed1";
            this.lbLed1.Renderer = null;
            this.lbLed1.Size = new System.Drawing.Size(56, 43);
            this.lbLed1.State = LBSoft.IndustrialCtrls.Leds.LBLed.LedState.Off;
            this.lbLed1.Style = LBSoft.IndustrialCtrls.Leds.LBLed.LedStyle.Circular;
            this.lbLed1.TabIndex = 43;
            // 
            // groupBoxDigitalInputs
            // 
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI8);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI7);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI6);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI5);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI4);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI3);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI2);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsDI1);
            this.groupBoxDigitalInputs.Controls.Add(this.labelSettingsEN);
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
            this.groupBoxDigitalInputs.Size = new System.Drawing.Size(450, 392);
            this.groupBoxDigitalInputs.TabIndex = 45;
            this.groupBoxDigitalInputs.TabStop = false;
            this.groupBoxDigitalInputs.Text = "Digital Inputs";
            // 
            // labelSettingsDI8
            // 
            this.labelSettingsDI8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI8.Location = new System.Drawing.Point(56, 312);
            this.labelSettingsDI8.Name = "labelSettingsDI8";
            this.labelSettingsDI8.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI8.TabIndex = 36;
            this.labelSettingsDI8.Text = "DI8";
            this.labelSettingsDI8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI7
            // 
            this.labelSettingsDI7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI7.Location = new System.Drawing.Point(56, 276);
            this.labelSettingsDI7.Name = "labelSettingsDI7";
            this.labelSettingsDI7.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI7.TabIndex = 35;
            this.labelSettingsDI7.Text = "DI7";
            this.labelSettingsDI7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI6
            // 
            this.labelSettingsDI6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI6.Location = new System.Drawing.Point(56, 240);
            this.labelSettingsDI6.Name = "labelSettingsDI6";
            this.labelSettingsDI6.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI6.TabIndex = 34;
            this.labelSettingsDI6.Text = "DI6";
            this.labelSettingsDI6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI5
            // 
            this.labelSettingsDI5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI5.Location = new System.Drawing.Point(56, 203);
            this.labelSettingsDI5.Name = "labelSettingsDI5";
            this.labelSettingsDI5.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI5.TabIndex = 33;
            this.labelSettingsDI5.Text = "DI5";
            this.labelSettingsDI5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI4
            // 
            this.labelSettingsDI4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI4.Location = new System.Drawing.Point(56, 167);
            this.labelSettingsDI4.Name = "labelSettingsDI4";
            this.labelSettingsDI4.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI4.TabIndex = 32;
            this.labelSettingsDI4.Text = "DI4";
            this.labelSettingsDI4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI3
            // 
            this.labelSettingsDI3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI3.Location = new System.Drawing.Point(56, 131);
            this.labelSettingsDI3.Name = "labelSettingsDI3";
            this.labelSettingsDI3.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI3.TabIndex = 31;
            this.labelSettingsDI3.Text = "DI3";
            this.labelSettingsDI3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI2
            // 
            this.labelSettingsDI2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI2.Location = new System.Drawing.Point(56, 95);
            this.labelSettingsDI2.Name = "labelSettingsDI2";
            this.labelSettingsDI2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI2.TabIndex = 30;
            this.labelSettingsDI2.Text = "DI2";
            this.labelSettingsDI2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDI1
            // 
            this.labelSettingsDI1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDI1.Location = new System.Drawing.Point(56, 59);
            this.labelSettingsDI1.Name = "labelSettingsDI1";
            this.labelSettingsDI1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDI1.TabIndex = 29;
            this.labelSettingsDI1.Text = "DI1";
            this.labelSettingsDI1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsEN
            // 
            this.labelSettingsEN.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsEN.Location = new System.Drawing.Point(56, 25);
            this.labelSettingsEN.Name = "labelSettingsEN";
            this.labelSettingsEN.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsEN.TabIndex = 28;
            this.labelSettingsEN.Text = "EN";
            this.labelSettingsEN.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.listViewIO.BackColor = System.Drawing.Color.White;
            this.listViewIO.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderMenuNumber,
            this.columnHeaderLabel,
            this.columnHeaderValue,
            this.columnHeaderUnit});
            this.listViewIO.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewIO.GridLines = true;
            this.listViewIO.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewIO.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.listViewIO.Location = new System.Drawing.Point(18, 476);
            this.listViewIO.Name = "listViewIO";
            this.listViewIO.Size = new System.Drawing.Size(906, 126);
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
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsDO2);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsDO1);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR8);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR7);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR6);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR5);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR4);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR3);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR2);
            this.groupBoxDigitalOutputs.Controls.Add(this.labelSettingsR1);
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
            this.groupBoxDigitalOutputs.Location = new System.Drawing.Point(474, 69);
            this.groupBoxDigitalOutputs.Name = "groupBoxDigitalOutputs";
            this.groupBoxDigitalOutputs.Size = new System.Drawing.Size(450, 392);
            this.groupBoxDigitalOutputs.TabIndex = 46;
            this.groupBoxDigitalOutputs.TabStop = false;
            this.groupBoxDigitalOutputs.Text = "Digital Outputs";
            // 
            // labelSettingsDO2
            // 
            this.labelSettingsDO2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDO2.Location = new System.Drawing.Point(51, 345);
            this.labelSettingsDO2.Name = "labelSettingsDO2";
            this.labelSettingsDO2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDO2.TabIndex = 48;
            this.labelSettingsDO2.Text = "DO2";
            this.labelSettingsDO2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsDO1
            // 
            this.labelSettingsDO1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsDO1.Location = new System.Drawing.Point(51, 312);
            this.labelSettingsDO1.Name = "labelSettingsDO1";
            this.labelSettingsDO1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsDO1.TabIndex = 47;
            this.labelSettingsDO1.Text = "DO1";
            this.labelSettingsDO1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR8
            // 
            this.labelSettingsR8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR8.Location = new System.Drawing.Point(51, 276);
            this.labelSettingsR8.Name = "labelSettingsR8";
            this.labelSettingsR8.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR8.TabIndex = 46;
            this.labelSettingsR8.Text = "R8";
            this.labelSettingsR8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR7
            // 
            this.labelSettingsR7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR7.Location = new System.Drawing.Point(51, 240);
            this.labelSettingsR7.Name = "labelSettingsR7";
            this.labelSettingsR7.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR7.TabIndex = 45;
            this.labelSettingsR7.Text = "R7";
            this.labelSettingsR7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR6
            // 
            this.labelSettingsR6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR6.Location = new System.Drawing.Point(51, 203);
            this.labelSettingsR6.Name = "labelSettingsR6";
            this.labelSettingsR6.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR6.TabIndex = 44;
            this.labelSettingsR6.Text = "R6";
            this.labelSettingsR6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR5
            // 
            this.labelSettingsR5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR5.Location = new System.Drawing.Point(51, 167);
            this.labelSettingsR5.Name = "labelSettingsR5";
            this.labelSettingsR5.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR5.TabIndex = 43;
            this.labelSettingsR5.Text = "R5";
            this.labelSettingsR5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR4
            // 
            this.labelSettingsR4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR4.Location = new System.Drawing.Point(51, 131);
            this.labelSettingsR4.Name = "labelSettingsR4";
            this.labelSettingsR4.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR4.TabIndex = 42;
            this.labelSettingsR4.Text = "R4";
            this.labelSettingsR4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR3
            // 
            this.labelSettingsR3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR3.Location = new System.Drawing.Point(51, 95);
            this.labelSettingsR3.Name = "labelSettingsR3";
            this.labelSettingsR3.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR3.TabIndex = 41;
            this.labelSettingsR3.Text = "R3";
            this.labelSettingsR3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR2
            // 
            this.labelSettingsR2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR2.Location = new System.Drawing.Point(51, 56);
            this.labelSettingsR2.Name = "labelSettingsR2";
            this.labelSettingsR2.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR2.TabIndex = 40;
            this.labelSettingsR2.Text = "R2";
            this.labelSettingsR2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSettingsR1
            // 
            this.labelSettingsR1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.labelSettingsR1.Location = new System.Drawing.Point(51, 25);
            this.labelSettingsR1.Name = "labelSettingsR1";
            this.labelSettingsR1.Size = new System.Drawing.Size(388, 35);
            this.labelSettingsR1.TabIndex = 39;
            this.labelSettingsR1.Text = "R1";
            this.labelSettingsR1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.checkBoxDO10.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO10.Location = new System.Drawing.Point(15, 348);
            this.checkBoxDO10.Name = "checkBoxDO10";
            this.checkBoxDO10.Size = new System.Drawing.Size(30, 30);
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
            this.checkBoxDO9.Font = new System.Drawing.Font("Arial Narrow", 6.5F, System.Drawing.FontStyle.Bold);
            this.checkBoxDO9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.checkBoxDO9.Location = new System.Drawing.Point(15, 312);
            this.checkBoxDO9.Name = "checkBoxDO9";
            this.checkBoxDO9.Size = new System.Drawing.Size(30, 30);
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
            this.comboBoxDeviceInstances.SelectedValueChanged += new System.EventHandler(this.comboBoxDeviceInstances_SelectedValueChanged);
            // 
            // DTMIOViewV2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxDeviceInstances);
            this.Controls.Add(this.groupBoxDigitalOutputs);
            this.Controls.Add(this.listViewIO);
            this.Controls.Add(this.labelDeviceName);
            this.Controls.Add(this.groupBoxDigitalInputs);
            this.Controls.Add(this.lbLed1);
            this.Controls.Add(this.lbButtonLoadEnableDisable);
            this.DoubleBuffered = true;
            this.Name = "DTMIOView";
            this.Size = new System.Drawing.Size(1319, 707);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DTMIOView_KeyUp);
            this.groupBoxDigitalInputs.ResumeLayout(false);
            this.groupBoxDigitalOutputs.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxDI8;
        private System.Windows.Forms.CheckBox checkBoxEN;
        private System.Windows.Forms.CheckBox checkBoxDI7;
        private System.Windows.Forms.CheckBox checkBoxDI6;
        private System.Windows.Forms.CheckBox checkBoxDI5;
        private System.Windows.Forms.CheckBox checkBoxDI4;
        private System.Windows.Forms.CheckBox checkBoxDI3;
        private System.Windows.Forms.CheckBox checkBoxDI2;
        private System.Windows.Forms.CheckBox checkBoxDI1;
        private System.Windows.Forms.CheckBox checkBoxDO8;
        private System.Windows.Forms.CheckBox checkBoxDO7;
        private System.Windows.Forms.CheckBox checkBoxDO6;
        private System.Windows.Forms.CheckBox checkBoxDO5;
        private System.Windows.Forms.CheckBox checkBoxDO4;
        private System.Windows.Forms.CheckBox checkBoxDO3;
        private System.Windows.Forms.CheckBox checkBoxDO2;
        private System.Windows.Forms.CheckBox checkBoxDO1;
        private LBSoft.IndustrialCtrls.Buttons.LBButton lbButtonLoadEnableDisable;
        private LBSoft.IndustrialCtrls.Leds.LBLed lbLed1;
        private System.Windows.Forms.GroupBox groupBoxDigitalInputs;
        private System.Windows.Forms.Label labelDeviceName;
        private System.Windows.Forms.ListView listViewIO;
        private System.Windows.Forms.ColumnHeader columnHeaderMenuNumber;
        private System.Windows.Forms.ColumnHeader columnHeaderValue;
        private System.Windows.Forms.GroupBox groupBoxDigitalOutputs;
        private System.Windows.Forms.CheckBox checkBoxDO10;
        private System.Windows.Forms.CheckBox checkBoxDO9;
        private System.Windows.Forms.ColumnHeader columnHeaderLabel;
        private System.Windows.Forms.ColumnHeader columnHeaderUnit;
        private System.Windows.Forms.ComboBox comboBoxDeviceInstances;
        private System.Windows.Forms.Label labelSettingsDI8;
        private System.Windows.Forms.Label labelSettingsDI7;
        private System.Windows.Forms.Label labelSettingsDI6;
        private System.Windows.Forms.Label labelSettingsDI5;
        private System.Windows.Forms.Label labelSettingsDI4;
        private System.Windows.Forms.Label labelSettingsDI3;
        private System.Windows.Forms.Label labelSettingsDI2;
        private System.Windows.Forms.Label labelSettingsDI1;
        private System.Windows.Forms.Label labelSettingsEN;
        private System.Windows.Forms.Label labelSettingsR4;
        private System.Windows.Forms.Label labelSettingsR3;
        private System.Windows.Forms.Label labelSettingsR2;
        private System.Windows.Forms.Label labelSettingsR1;
        private System.Windows.Forms.Label labelSettingsR5;
        private System.Windows.Forms.Label labelSettingsDO2;
        private System.Windows.Forms.Label labelSettingsDO1;
        private System.Windows.Forms.Label labelSettingsR8;
        private System.Windows.Forms.Label labelSettingsR7;
        private System.Windows.Forms.Label labelSettingsR6;
    }
}
