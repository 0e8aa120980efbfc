/*
 * Hosts a Shockwave Flash ActiveX movie and binds its variables to device parameters. When the
 * control loads, it creates the player, loads the configured movie from the "Flash" folder under
 * the GUI data directory and writes numbered labels. It then writes label and help variables for
 * each parameter, and option and current-value variables for enum parameters, all keyed by the
 * parameter ID with '-' replaced by '_'. Button commands sent back from the movie through
 * FSCommand either raise FlashParameterSelected for a plain parameter or pass a chosen option to
 * the edit data set for an enum parameter. Enum value changes in the data set are pushed back into
 * the movie's PARAMETER_ variable until PrepareToRelease detaches all handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using AxShockwaveFlashObjects;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.Localisation;
using DRASATOR.DeviceControlsLib.GuiDescription.AppView.Applet;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    public class FlashControl : UserControl
    {
        #region Types
        #region Delegates
        /// <summary>
        /// Raised when the movie sends a BUTTON_ command whose ID is a key of mParameterMapping; it
        /// carries the descriptor stored for that ID.
        /// </summary>
        public event Action<FlashControl, DeviceParameterDescriptor> FlashParameterSelected;
        #endregion
        #endregion

        #region Constants
        /// <summary>
        /// COM HRESULT for a class that is not registered; when the Flash setup fails with it,
        /// InitFlashObject reports a missing Flash Player instead of a generic load error.
        /// </summary>
        const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
        #endregion

        #region Members
        private DTMBObase mBo;
        private Kernel mKernel;
        private DRASATOR.DTMLib.Parameter.Manager mParamManager;
        private ParameterDataSet mEditDataSet;
        /// <summary>
        /// Keys are parameter IDs with '-' replaced by '_', so '01-01' becomes '01_01'. Holds both
        /// plain and enum parameters, and the first descriptor added for an ID wins. FSCommand
        /// handling resolves button names back to descriptors through this map.
        /// </summary>
        private Dictionary<string, DeviceParameterDescriptor> mParameterMapping = new Dictionary<string, DeviceParameterDescriptor>();
        /// <summary>
        /// Enum parameter values whose change event this control has subscribed to. They are kept
        /// so PrepareToRelease can unsubscribe each one, and duplicates are not added.
        /// </summary>
        private List<ParameterValue> mParameterValues = new List<ParameterValue>();
        /// <summary>
        /// Created in InitFlashObject during Load and null until then, so SetFlashVariable must not
        /// run earlier.
        /// </summary>
        private AxShockwaveFlash mAxShockwaveFlash;
        private WizardAppletDescriptor mWizardAppletDescriptor;
        private IContainer components;

        #region Properties
        IDtmGuiManagerNew DtmGuiManager { get; set; }
        DeviceContainer AssociatedDeviceContainer { get; set; }
        #endregion
        #endregion

        #region Construction and Initializing
        public FlashControl(ParameterDataSet editDataSet, DTMBObase bo, WizardAppletDescriptor wizardAppletDescriptor, IDtmGuiManagerNew dtmGuiManager, DeviceContainer associatedDeviceContainer)
        {
            DtmGuiManager = dtmGuiManager;
            AssociatedDeviceContainer = associatedDeviceContainer;

            mBo = bo;
            mKernel = mBo.Kernel;

            // Both casts throw InvalidCastException unless the kernel's configuration holds these
            // concrete types, so construction fails otherwise.
            Parameters c = (Parameters)mKernel.Configuration.Parameters;
            mParamManager = (DRASATOR.DTMLib.Parameter.Manager)c.Manager;
            mEditDataSet = editDataSet;
            mWizardAppletDescriptor = wizardAppletDescriptor;

            // Registers OnFlashControl_Load, so all Flash setup is deferred until the control is
            // first loaded.
            InitializeComponent();
        }
        private void InitFlashObject(string fileName)
        {
            try
            {
                this.Font = new Font(Font.Name, Font.Size, Font.Style, GraphicsUnit.Point);
                mAxShockwaveFlash = new AxShockwaveFlash();
                mAxShockwaveFlash.FSCommand += new _IShockwaveFlashEvents_FSCommandEventHandler(OnAxShockwaveFlash_FSCommand);

                Hide();
                // A COMException raised anywhere in this try block is checked below for the
                // not-registered code.
                Controls.Add(mAxShockwaveFlash);
                Show();

                // A missing folder or file throws inside this try block, and the general catch
                // below wraps it with the file name.
                System.IO.DirectoryInfo c = new System.IO.DirectoryInfo(Path.Combine(DtmGuiManager.GuiConfigurations.DataDirectory, "Flash"));
                if (!c.Exists)
                {
                    throw new DirectoryNotFoundException(string.Format("Flash Directory '{0}' doesn't exist!", c));
                }

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(string.Format("{0}{1}{2}", c.ToString(), Path.DirectorySeparatorChar, fileName));
                if (!fileInfo.Exists)
                {
                    throw new FileNotFoundException(string.Format("Flash file '{0}' doesn't exists in flash directory!", fileName));
                }
                else
                {
                    // Loads the movie from the file's full path, passing 0 as the layer argument.
                    mAxShockwaveFlash.LoadMovie(0, fileInfo.ToString());
                }

                mAxShockwaveFlash.Dock = DockStyle.Fill;
            }
            catch (COMException coEx)
            {
                // Only the not-registered code gets its own message. An exception thrown from a
                // catch clause is not caught by the following catch, so this one reaches the
                // caller without the extra wrapping. Every other COMException is wrapped with the
                // file name.
                if (coEx.ErrorCode == REGDB_E_CLASSNOTREG)
                {
                    throw new Exception("Can't load flash page. Flashplayer is not installed.", coEx);
                }

                ThrowInitFlashObjectException(fileName, coEx);
            }
            catch (Exception ex)
            {
                ThrowInitFlashObjectException(fileName, ex);
            }
        }
        /// <summary>
        /// Always throws. The message names the movie file and appends the inner message, and the
        /// original is kept as InnerException.
        /// </summary>
        private void ThrowInitFlashObjectException(string fileName, Exception exc)
        {
            throw new Exception("Error at InitFlashObject function!\n" + "Load flash movie: " + fileName + " failed. " + exc.Message, exc);
        }
        /// <summary>
        /// Writes the applet's language texts as LABEL_1, LABEL_2 and so on, in list order. A null
        /// array writes nothing, but an empty text makes SetFlashVariable throw.
        /// </summary>
        private void InitLabels(string[] labels)
        {
            string labelPrefix = "LABEL_";
            if (labels != null)
            {
                for (int i = 0; i < labels.Length; i++)
                {
                    string variable = labelPrefix + (i + 1).ToString();
                    SetFlashVariable(variable, labels[i]);
                }
            }
        }
        /// <summary>
        /// Throws a plain Exception for a null or empty name or value. The Load handler does not
        /// catch that type, so a parameter with an empty label or help text aborts the rest of the
        /// Load handler.
        /// </summary>
        private void SetFlashVariable(string variable, string value)
        {
            if (variable != null && variable != "" && value != null && value != "")
            {
                mAxShockwaveFlash.SetVariable(variable, value);
            }
            else
            {
                throw new Exception("Error at SetFlashVariable function!\n" + " Variable name: " + variable + " Variable value: " + value + "\n!");
            }
        }
        /// <summary>
        /// Plain parameters only get LABEL_ and HELP_ variables. Unlike the enum path, the list is
        /// not checked for null here.
        /// </summary>
        private void InitFlashParameters(List<WizardDeviceParameterDescriptor> parameters)
        {
            bool isEnum = false;
            MapParameterToFlashVariable(parameters, isEnum);
        }
        private void InitFlashEnumParameters(List<WizardDeviceParameterDescriptor> parameters)
        {
            if (parameters != null)
            {
                bool isEnum = true;
                MapParameterToFlashVariable(parameters, isEnum);
            }
        }
        /// <summary>
        /// For each descriptor, resolves the parameter, registers its ID in mParameterMapping and
        /// writes LABEL_&lt;id&gt; and HELP_&lt;id&gt;. Enum parameters also get one
        /// LABEL_&lt;id&gt;__n and HELP_&lt;id&gt;__n per option, numbered downwards from the
        /// option count in the order of Enum.Values, plus PARAMETER_&lt;id&gt; holding the current
        /// value plus one. With three options and current value 0, the movie gets suffixes __3, __2
        /// and __1, and PARAMETER_&lt;id&gt; is set to "1". The first descriptor that cannot be
        /// resolved throws, so later descriptors are not processed.
        /// </summary>
        private void MapParameterToFlashVariable(List<WizardDeviceParameterDescriptor> parameters, bool isEnum)
        {
            string labelPrefix = "LABEL_";
            string helpPrefix = "HELP_";
            string chiffreId = string.Empty;
            ParameterValue pVal = null;
            Parameter param = null;
            int val = -1;
            // PARAMETER_ is the Prefix of the variable for the current value of the parameter
            string currentValuePrefix = "PARAMETER_";
            foreach (WizardDeviceParameterDescriptor p in parameters)
            {
                param = GetParameter(p);
                if (param != null)
                {
                    chiffreId = param.ID;
                    chiffreId = chiffreId.Replace("-", "_");

                    if (!mParameterMapping.ContainsKey(chiffreId))
                    {
                        mParameterMapping.Add(chiffreId, p);
                    }

                    // LABEL_PARAMETERID Label
                    SetFlashVariable(labelPrefix + chiffreId, param.Label.Text.Value);
                    // HELP_PARAMETERID
                    SetFlashVariable(helpPrefix + chiffreId, param.Label.Help.Value);

                    if (isEnum)
                    {
                        if (param.Enum != null)
                        {
                            // Number of Enum Values and decrement value
                            int ecount = param.Enum.Keys.Count;
                            foreach (Ixmetia.DTMKit.Localisation.Label l in param.Enum.Values)
                            {
                                // LABEL_PARAMETERID__4 Label 1
                                SetFlashVariable(labelPrefix + chiffreId + "__" + ecount.ToString(), l.Text.Value);
                                // HELP_PARAMETERID__4 Help of parameter -> Every entry in "pull down menu" has the same help
                                SetFlashVariable(helpPrefix + chiffreId + "__" + ecount.ToString(), param.Label.Help.Value);
                                ecount--;
                            }

                            pVal = mEditDataSet.Read(param);
                            AddParameterValueToList(pVal);
                            // Values are shifted up by one for the movie;
                            // OnAxShockwaveFlash_FSCommand subtracts that one again when a choice
                            // comes back.
                            val = Convert.ToInt32(pVal.Value) + 1;
                            SetFlashVariable(currentValuePrefix + chiffreId, val.ToString());

                            // Removing the handler first keeps it from being attached twice when
                            // the same ParameterValue is read again, for example when a parameter
                            // appears in the list more than once.
                            pVal.ParameterChangedEvent -= OnParameterValue_Changed;
                            pVal.ParameterChangedEvent += OnParameterValue_Changed;
                        }
                        else
                        {
                            // The descriptor is listed as an enum parameter but has no Enum. The
                            // Load handler catches this type and reports it through the kernel.
                            throw new ParameterIsNotAnEnumParameterException(p);
                        }
                    }
                }
                else
                {
                    // Passes an empty page name, which ends up in the localized message.
                    throw new FlashParameterNotFoundException(p, "");
                }
            }
        }
        private void AddParameterValueToList(ParameterValue paramValue)
        {
            if(!mParameterValues.Contains(paramValue))
            {
                mParameterValues.Add(paramValue);
            }
        }
        private Parameter GetParameter(DeviceParameterDescriptor parameter)
        {
            return TabbedViewGroupApplet.GetParameter(mParamManager, AssociatedDeviceContainer, parameter);
        }
        /// <summary>
        /// Resolves a plain button command: "BUTTON_01_01" is stripped to "01_01" and that
        /// parameter is returned. Commands without the prefix, or with an ID that is not mapped,
        /// give null, which sends FSCommand handling on to the enum path.
        /// </summary>
        private Parameter MapToParameter(string flashButton)
        {
            string buttonPrefix = "BUTTON_";
            string chiffreId = string.Empty;

            if (flashButton.StartsWith(buttonPrefix))
            {
                chiffreId = flashButton.Replace(buttonPrefix, "");
                if (mParameterMapping.ContainsKey(chiffreId))
                {
                    return GetParameter(mParameterMapping[chiffreId]);
                }
            }

            return null;
        }
        /// <summary>
        /// Splits an enum button command at the first "__": "BUTTON_01_01__4" sets val to 4 and
        /// looks up "01_01". Returns null when the prefix is missing. An unmapped ID throws, as do
        /// a missing "__" and a non-numeric suffix; the FSCommand handler catches and reports all
        /// of these.
        /// </summary>
        private Parameter MapToEnumParameter(string flashButton, ref int val)
        {
            string buttonPrefix = "BUTTON_";
            string s_chiffreId = string.Empty;
            int c_indexOf = -1;
            string s_idAndValue = string.Empty;

            if (flashButton.StartsWith(buttonPrefix))
            {
                s_chiffreId = flashButton.Replace(buttonPrefix, "");
                c_indexOf = s_chiffreId.IndexOf("__", 0);

                // Extracts value e.g. "__4"
                s_idAndValue = s_chiffreId.Substring(c_indexOf, s_chiffreId.Length - c_indexOf);

                // Returns "4" from "__4"
                val = Convert.ToInt32(s_idAndValue.Replace("__", ""));

                // Removes "__4" from value e.g. "01_01__4"
                s_chiffreId = s_chiffreId.Substring(0, c_indexOf);

                if (mParameterMapping.ContainsKey(s_chiffreId))
                {
                    return GetParameter(mParameterMapping[s_chiffreId]);
                }
                else
                {
                    throw new Exception(string.Format("Parameter descriptor to parameter '{0}' doesn't exist.", s_chiffreId));
                }
            }

            return null;
        }
        /// <summary>
        /// Builds the same PARAMETER_&lt;id&gt; name that MapParameterToFlashVariable writes, so
        /// value updates reach the same movie variable.
        /// </summary>
        private string MapToFlashEnumParameter(Parameter param)
        {
            // PARAMETER_ is the Prefix of the variable for the current value of the parameter
            string prefix = "PARAMETER_";
            string chiffreId = param.ID.Replace("-", "_");

            return prefix + chiffreId;
        }
        /// <summary>
        /// The order of the LanguageDescriptor entries in AppletConfig decides which text becomes
        /// LABEL_1, LABEL_2 and so on.
        /// </summary>
        private string[] GetFlashLabels()
        {
            List<string> labels = new List<string>();
            mWizardAppletDescriptor.AppletConfig.FindAll(obj => obj is Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor).ForEach(ld =>
                {
                    labels.Add(((Ixmetia.GUILib.GuiDescription.Common.LanguageDescriptor)ld).Text.Value);
                });

            return labels.ToArray();
        }
        #endregion

        #region Eventhandler
        /// <summary>
        /// The player must exist before labels and parameters are written, so InitFlashObject runs
        /// first and its exceptions propagate. Only the two parameter exception types are caught
        /// and reported through Kernel.OnError; any other failure escapes the handler. Plain
        /// parameters are mapped before enum ones, so an ID present in both keeps the plain
        /// descriptor in mParameterMapping.
        /// </summary>
        private void OnFlashControl_Load(object sender, EventArgs e)
        {
            InitFlashObject(mWizardAppletDescriptor.Filename);
            InitLabels(GetFlashLabels());
            
            try
            {
                InitFlashParameters(mWizardAppletDescriptor.GetParametersByParameterType(WizardParameterType.NormalParameter));
            }
            catch (FlashParameterNotFoundException fpnfEx)
            {
                mBo.Kernel.OnError(fpnfEx.Message, fpnfEx);
            }

            try
            {
                InitFlashEnumParameters(mWizardAppletDescriptor.GetParametersByParameterType(WizardParameterType.EnumParameter));
            }
            catch (ParameterIsNotAnEnumParameterException pinaEx)
            {
                mBo.Kernel.OnError(pinaEx.Message, pinaEx);
            }
        }
        /// <summary>
        /// Tries the plain mapping first. "BUTTON_01_01__4" fails it because "01_01__4" is not a
        /// key, and the enum path then passes 4 - 1 = 3 to SetBrotherValue on the value read from
        /// the edit data set.
        /// </summary>
        private void OnAxShockwaveFlash_FSCommand(object sender, _IShockwaveFlashEvents_FSCommandEvent e)
        {
            string command = e.command;
            Parameter param = null;
            int val = -1;

            // Parameter after get test
            param = MapToParameter(command);
            if (param != null)
            {
                if (FlashParameterSelected != null)
                {
                    string chiffreId = param.ID.Replace("-", "_");
                    // Looks the descriptor up by the parameter's own ID, the same key that
                    // MapToParameter matched.
                    FlashParameterSelected(this, mParameterMapping[chiffreId]);
                }
            }
            else
            {
                // Parameter after set test
                try
                {
                    param = MapToEnumParameter(command, ref val);
                    if (param != null)
                    {
                        mEditDataSet.Read(param).SetBrotherValue(val - 1);
                    }
                    else
                    {
                        throw new Exception("Parameter: '" + command + "'  is not supported for current DTM!");
                    }
                }
                catch (Exception ex)
                {
                    // Unknown commands and mapping failures on the enum path are reported through
                    // the kernel instead of propagating out of the movie's callback.
                    mKernel.OnError("FLASH PARAMETER MAPPING ERROR! ", ex);
                }
            }
        }
        /// <summary>
        /// Reacts only to enum parameters. It re-resolves every enum descriptor on each change and,
        /// for each one equal to the changed parameter, writes the new value plus one; a new value
        /// of 2 sets PARAMETER_&lt;id&gt; to "3".
        /// </summary>
        private void OnParameterValue_Changed(ParameterChangedEventArgs e)
        {
            if (e.Parameter.Enum != null)
            {
                int flashVal = -1;
                string flashVariableName = string.Empty;
                Parameter param = null;
                List<WizardDeviceParameterDescriptor> l = mWizardAppletDescriptor.GetParametersByParameterType(WizardParameterType.EnumParameter);
                foreach (DeviceParameterDescriptor p in l)
                {
                    param = GetParameter(p);
                    if (e.Parameter == param)
                    {
                        flashVariableName = MapToFlashEnumParameter(param);
                        flashVal = Convert.ToInt32(e.NewValue) + 1;
                        SetFlashVariable(flashVariableName, flashVal.ToString());
                    }
                }
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// Detaches the FSCommand handler and every value-change handler added during Load; the
        /// player itself is not disposed here. FlashPageControl.OnPrepareToRelease calls this
        /// method.
        /// </summary>
        public void PrepareToRelease()
        {
            if (mAxShockwaveFlash != null)
            {
                mAxShockwaveFlash.FSCommand -= OnAxShockwaveFlash_FSCommand;
            }
            mParameterValues.ForEach(pVal => 
            {
                pVal.ParameterChangedEvent -= OnParameterValue_Changed;
            });
            
        }
        #endregion

        #region Overrides
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FlashControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "FlashControl";
            this.Size = new System.Drawing.Size(510, 363);
            this.Load += new System.EventHandler(this.OnFlashControl_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
