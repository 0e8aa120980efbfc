using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    /// <summary>
    /// Control que muestra la información de la configuración del dispositivo HART (Marca, modelo y firmware).
    /// </summary>
    public class FirmwareConfiguration : UserControl
    {
        private Container components;
        private Panel panelInformation;
        private ResourceManagerSetter resourceManagerSetter1;
        private Panel panelConfigFiles;
        private readonly ILocalizationManager mLocalization;

        #region AddConfigInfoControl

        /// <summary>
        /// Añade un control en la pestaña "Información de configuración"
        /// </summary>
        /// <param name="ctrl">Control a añadir.</param>
        public void AddConfigInfoControl(UserControl ctrl)
        {
            // A null ctrl throws here, before any layout is suspended, so no suspend is left
            // unbalanced.
            ctrl.Dock = DockStyle.Fill;
            this.SuspendLayout();
            this.panelInformation.SuspendLayout();
            // Clear keeps the panel holding exactly one control; the replaced control is removed
            // but not disposed, so it stays the caller's to dispose.
            this.panelInformation.Controls.Clear();
            this.panelInformation.Controls.Add(ctrl);
            // Resumed in reverse order of suspension; false skips an immediate layout pass, and
            // the docked control is laid out on the next one.
            this.panelInformation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Añade un control en la pestaña "Ficheros de Configuración" 
        /// </summary>
        /// <param name="ctrl">Control a añadir.</param>
        public void AddConfigFilesControl(FirmwareConfigurationFiles ctrl)
        {
            // Same steps as AddConfigInfoControl, applied to the configuration files panel.
            ctrl.Dock = DockStyle.Fill;
            this.SuspendLayout();
            this.panelConfigFiles.SuspendLayout();
            panelConfigFiles.Controls.Clear();
            panelConfigFiles.Controls.Add(ctrl);
            this.panelConfigFiles.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Inicializa una nueva instancia de la clase <see cref="FirmwareConfiguration" />.
        /// </summary>
        /// <param name="localization">Interfaz para gestión de la localización</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "This call is used to register dynamically general events.")]
        public FirmwareConfiguration(ILocalizationManager localization)
        {
            // Must stay before InitializeComponent, which builds its resource manager from
            // mLocalization; assigning it afterwards would hand that manager a null reference.
            mLocalization = localization;
            this.InitializeComponent();
        }

        /// <summary>
        /// Libera los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">Es verdadero si los recursos administrados se deben eliminar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never creates components, so this check keeps Dispose from
            // throwing on null.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo requerido para dar soporte al diseñador, no se puede modificar
        /// el contenido del metodo con el editor de código.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "System.Windows.Forms.Label.set_Text(System.String)", Justification = "ReviewBy: 10/09/2009. INTENCIONADO: Esta cadena indica el número de versión del componente.", Scope = "member")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareConfiguration));
            this.panelInformation = new System.Windows.Forms.Panel();
            this.panelConfigFiles = new System.Windows.Forms.Panel();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(FirmwareConfiguration));
            this.SuspendLayout();
            // 
            // panelInformation
            // 
            resources.ApplyResources(this.panelInformation, "panelInformation");
            this.panelInformation.Name = "panelInformation";
            // 
            // panelConfigFiles
            // 
            resources.ApplyResources(this.panelConfigFiles, "panelConfigFiles");
            this.panelConfigFiles.Name = "panelConfigFiles";
            // 
            // FirmwareConfiguration
            // 
            this.Controls.Add(this.panelConfigFiles);
            this.Controls.Add(this.panelInformation);
            this.Name = "FirmwareConfiguration";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
    }
}
