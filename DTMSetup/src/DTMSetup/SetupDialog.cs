/*
 * Runs the setup. Main opens the log and creates the Windows Installer COM object; any
 * command-line argument selects the headless path, and no arguments shows a language-choice
 * dialog. Both paths call InitMSI first, which scans the working directory for MSI files, reads
 * the first one into mProductInfo and maps each file's native language name to its FileInfo. An
 * install looks up the chosen language, rereads that file and calls Installer.InstallProduct. An
 * uninstall runs MsiExec /x with mProductInfo's product code. These static fields carry state
 * between the steps, so InitMSI must run before any install or uninstall.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using DTMSetup.Configuration;
using DTMSetup.InformationLogger;

using WindowsInstaller;

using System.Threading;
using System.Globalization;

using DTMSetup.MSI;
using DTMSetup.DirectoryFile;
using DTMSetup.ArgumentParser;
using System.Diagnostics;

namespace DTMSetup
{
    public class SetupDialog : Form
    {
        #region Variables/Properties

        /// <summary>
        /// Started through Process.Start by ExecuteMsiExecCommand, with "/x &lt;code&gt;" and an
        /// optional " /quiet".
        /// </summary>
        private static string MSI_EXEC = "MsiExec.exe";

        //Setup options
        private static string OPTION_QUIET = "quiet";
        private static string OPTION_TARGETDIR = "targetDir";
        private static string OPTION_LANGUAGE = "languageCode";
        private static string OPTION_UNINSTALL = "uninstall";
        private static string OPTION_HELP = "help";
        private static string OPTION_QUESTION = "?";
        /// <summary>
        /// Filled by InitializePossibleSetupOptions and matched case-insensitively against the
        /// parsed switch names.
        /// </summary>
        private static StringCollection mPossibleSetupOptions = new StringCollection();
        /// <summary>
        /// Created in Main and shared by GetProduct and InstallProduct.
        /// </summary>
        private static Installer mInstaller = null;

        /// <summary>
        /// Set by ReadMSI, first from the first MSI file in InitMSI and then from the chosen
        /// language's file in StartInstallProcedure.
        /// </summary>
        private static MSIInfo mProductInfo;
        private static DirectoryFileInfo mDirectoryFile;
        /// <summary>
        /// Maps a native language name, such as "English", to its MSI FileInfo, and feeds the combo
        /// box, the language preselection and the install lookup.
        /// </summary>
        private static Hashtable mSetupLanguages;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.ComponentModel.Container components;

        #endregion Variables/Properties


        #region MainProcedures

        /// <summary>
        /// Windows Forms and the installer COM object both need a single-threaded apartment on the
        /// main thread.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try {
                Config.LoggerOpen();

                //Create installer object
                Type type = Type.GetTypeFromProgID("WindowsInstaller.Installer");
                // When the ProgID isn't registered, GetTypeFromProgID returns null and
                // CreateInstance throws, which lands in the catch below.
                mInstaller = (Installer)System.Activator.CreateInstance(type);
                if (mInstaller == null) {
                    LoggerHandler.Error("Coudn't create installer object.");
                }

                //start setup dialog
                if (args.Length > 0) {
                    LoggerHandler.Info("Started without GUI.");
                    StartSetupWithoutGUI(args);
                } else {
                    LoggerHandler.Info("Started with GUI.");
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
                    // Blocks until the dialog closes. The install runs inside cmdOk_Click on this
                    // same thread, so Run returns only after the install has finished.
                    System.Windows.Forms.Application.Run(new SetupDialog());
                }
            } catch (System.Exception ex) {
                LoggerHandler.Error(ex.Message);
            } finally {
                // Runs on every path, including after a logged exception, so the log is always
                // flushed and closed.
                Config.LoggerClose();
            }
        }

        #endregion MainProcedures

        #region Init

        /// <summary>
        /// Standardkonstruktor
        /// </summary>
        public SetupDialog()
        {
            // Without any MSI file, InitializeComponent is skipped and every control stays null,
            // so the later steps that use the controls have to be skipped as well.
            if (InitMSI()) {
                // Pflicht für Windows-Formular-Designer
                InitializeComponent();

                // Must come after InitializeComponent, because it overwrites the label and button
                // texts loaded from resources.
                LocalizeControls();
                InitializeIcon();

                // Uses the ProductName that InitMSI placed in mProductInfo.
                InitDialogTitle();
                InitCombobox();
                // Must follow InitCombobox, since it can only select items that are already in the
                // list.
                SelectLanguage();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupDialog));
            this.cmdOk = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmdOk
            // 
            resources.ApplyResources(this.cmdOk, "cmdOk");
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // comboBox1
            // 
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.Name = "comboBox1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmdCancel
            // 
            resources.ApplyResources(this.cmdCancel, "cmdCancel");
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // SetupDialog
            // 
            this.AcceptButton = this.cmdOk;
            this.CancelButton = this.cmdCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialog";
            this.ResumeLayout(false);
        }

        private void LocalizeControls()
        {
            LocalizationManager lm = new LocalizationManager();

            // set the lables according to the local
            this.label1.Text = lm.GetLocalizedString("lLanguageSelection");
            this.cmdCancel.Text = lm.GetLocalizedString("bCancel");
        }

        private void InitializeIcon()
        {
            System.Drawing.Icon setupIcon = LoadSetupIcon();
            if (setupIcon != null) {
                this.Icon = setupIcon;
            }
        }

        /// <summary>
        /// Looks for Setup.ico in the working directory. A missing file is logged as info and an
        /// unreadable one as an error, and null leaves the form's default icon in place.
        /// </summary>
        private System.Drawing.Icon LoadSetupIcon()
        {
            string iconPath = Path.Combine(Environment.CurrentDirectory, "Setup.ico");
            if (File.Exists(iconPath)) {
                try {
                    return new System.Drawing.Icon(iconPath);
                } catch (System.Exception) {
                    LoggerHandler.Error(string.Format("Can't load setup icon '{0}'.", iconPath));
                }
            } else {
                LoggerHandler.Info(string.Format("Setup icon path '{0}' doesn't exist.", iconPath));
            }
            return null;
        }

        private static bool InitMSI()
        {
            // Rebuilt on every call, so the languages always reflect the current directory
            // contents.
            mSetupLanguages = new Hashtable();
            bool success = false;
            FileInfo[] msiFiles = GetMSIFiles();
            if (msiFiles != null && msiFiles.Length > 0) {

                // Only the first file feeds mProductInfo here, and that gives the dialog title and
                // the headless uninstall product code.
                ReadMSI(msiFiles[0]);

                // fill setupFile array with native language names
                foreach (FileInfo msiFile in msiFiles) {
                    string nativeName = GetLanguageNativeName(msiFile);
                    // Every file name must end in "-<number>.msi" with a valid culture id, or the
                    // conversion throws. Two files with the same language give the same key, and
                    // Hashtable.Add throws. These exceptions leave InitMSI, and the caller's catch
                    // logs them.
                    mSetupLanguages.Add(nativeName, msiFile);
                }
                // The loop adds one entry per file to a non-empty list, so this is true whenever
                // the loop completes.
                if (mSetupLanguages.Count > 0) {
                    success = true;
                }
            }
            return success;
        }

        private static string GetLanguageNativeName(FileInfo msiFile)
        {
            string msiName = msiFile.Name;

            int pointIndex = msiName.LastIndexOf('.');
            int dashIndex = msiName.LastIndexOf('-');

            // For "Product-1031.msi", pointIndex is 12 and dashIndex is 7, so the substring starts
            // at 8 with length 4 and gives "1031". Without a dash, dashIndex is -1 and the whole
            // stem is used, so "1033.msi" also works.
            string languageCodeString = msiName.Substring(dashIndex+1, pointIndex-dashIndex-1);

            return DirectoryFileInfo.CultureInfoNativeName(Convert.ToInt32(languageCodeString));
        }

        private static FileInfo[] GetMSIFiles()
        {
            mDirectoryFile = new DirectoryFileInfo();
            return mDirectoryFile.MSIFileInfos();
        }

        private static void ReadMSI(FileInfo msiFileInfo)
        {
            // Passes only the file name, which resolves against the same working directory that
            // GetAvailableFiles scanned.
            MSIReader reader = new MSIReader(msiFileInfo.Name);
            mProductInfo = reader.Info;
        }

        #endregion Init

        #region HandleReceivers

        /// <summary>
        /// Turns a product name into its " DTM" prefix, finds an installed product whose name
        /// starts with that prefix, and uninstalls it silently. When nothing matches, it logs and
        /// stops before running msiexec.
        /// </summary>
        private static void UninstallDtm(string productName)
        {
            string productCode =  GetProduct(productName);

            if (productCode == null || productCode.Length == 0) {
                LoggerHandler.Error($"No uninstallation possible. No product with to productName '{productName}' found.");
                return;
            }

            UnInstallProduct(true, productCode);
        }

        private static string GetProduct(string productName)
        {
            string searchPattern = GetDtmName(productName);
            LoggerHandler.Info("DTMName to search: " + searchPattern);

            if (!String.IsNullOrEmpty(searchPattern)) {

                // Walks every installed product code. The first whose InstalledProductName starts
                // with the pattern, compared without case, wins.
                foreach (string productCode in mInstaller.Products)
                {
                    string fileProductName = mInstaller.get_ProductInfo(productCode, "InstalledProductName");
                    LoggerHandler.Info(fileProductName);

                    // check for dtmName
                    if (fileProductName.ToUpper().StartsWith(searchPattern.ToUpper()) == true) {
                        return productCode;
                    }
                }
            }
            return "";
        }

        private static string GetDtmName(string productName)
        {
            // The greedy ".*" runs up to the last " DTM", so "Foo DTM Library" gives "Foo DTM" and
            // "A DTM b DTM c" gives "A DTM b DTM". Text without " DTM" gives an empty string.
            string PATTERN = @"^(?<dtmname>.* DTM).*$";

            Regex re = new Regex(PATTERN);
            Match m = re.Match(productName);

            if (m.Success)
            {
                return m.Groups["dtmname"].Value;
            }
            return "";
        } 

        #endregion HandleReceivers

        #region MSI

        private static void ExecuteMsiExecCommand(string option, bool silent, string productCode)
        {
            Guid parsedProductCode;
            // The command is only built after the code parses as a GUID; an unparsable code is
            // logged and nothing is started.
            if (!Guid.TryParse(productCode, out parsedProductCode)) {
                LoggerHandler.Error(string.Format("Invalid productCode '{0}'.", productCode));
                return;
            }
            // Uses the caller's text rather than the parsed Guid, so the braces and format of
            // productCode reach msiexec as given. For example, "/x {code} /quiet".
            string commandLine = string.Format("{0} {1}", option, productCode);
            if (silent) {
                commandLine += " /quiet";
            }
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(MSI_EXEC, commandLine);
            LoggerHandler.Info(string.Format("Command: {0} {1}", MSI_EXEC, commandLine));
            // Blocks until msiexec exits, so the caller continues only after the uninstall has
            // ended.
            p.WaitForExit();
        }

        private static void UnInstallProduct(bool silent)
        {
            // The code comes from the first MSI in the directory: it is the installed product's
            // code when exactly one related product is installed, and otherwise the package's own
            // code.
            UnInstallProduct(silent, mProductInfo.ProductCode);
        }

        private static void UnInstallProduct(bool silent, string productCode)
        {
            LoggerHandler.Info(string.Format("Uninstall product with productCode '{0}'.", productCode));
            ExecuteMsiExecCommand(@"/x", silent, productCode);
        }

        private static void InstallProduct(bool silent, string path, string filename)
        {
            string propertyTargetdir = "";
            // set special property "TARGETDIR" for a different destination
            if (!string.IsNullOrEmpty(path)) {
                // Inner quotes are doubled to keep the value quoted, so a path of C:\A "B" becomes
                // TARGETDIR="C:\A ""B""". Without a path, an empty property string leaves the
                // package's default target.
                propertyTargetdir = string.Format(@"TARGETDIR=""{0}""", path.Replace("\"", "\"\""));
            }

            // silent install 
            if (silent) {
                // UILevel is a setting on the shared installer object, so it has to be set before
                // the InstallProduct call below.
                mInstaller.UILevel = MsiUILevel.msiUILevelNone;
            } else {
                mInstaller.UILevel = MsiUILevel.msiUILevelFull;
            }

            mInstaller.InstallProduct(filename, propertyTargetdir);
        }

        #endregion MSI

        #region Dialog

        private void InitDialogTitle()
        {
            this.Text = "Setup - " + mProductInfo.ProductName;
        }

        private void InitCombobox()
        {
            // The items appear in Hashtable order, which need not match the order of the files on
            // disk.
            foreach (DictionaryEntry de in mSetupLanguages) {
                comboBox1.Items.Add(de.Key);
            }
        }

        private void SelectLanguage()
        {
            // Uses CurrentCulture, while LocalizationManager uses CurrentUICulture, so the
            // preselected language and the dialog texts can come from different settings.
            CultureInfo mCultureInfo = Thread.CurrentThread.CurrentCulture;
            string nativeLanguageName = DirectoryFileInfo.CultureInfoNativeName(mCultureInfo.LCID);
            // Falls back to the English native name. If neither language is present, nothing is
            // selected and OK does nothing until the user picks one.
            if (!SelectComboBoxItem(nativeLanguageName)) {
                SelectComboBoxItem(
                    DirectoryFileInfo.CultureInfoNativeName(Config.DefaultLanguageCode));
            }
        }

        private bool SelectComboBoxItem(string languageCode)
        {
            bool found = false;
            foreach (DictionaryEntry de in mSetupLanguages)
            {
                // A case-sensitive comparison with the native-name keys.
                if (String.Compare(de.Key.ToString(), languageCode) == 0) {
                    comboBox1.SelectedItem = de.Key.ToString();
                    found = true;
                    break;
                }
            }
            return found;
        }

        private static void StartInstallProcedure(bool silent, string installPath, string selectedLanguage)
        {
            // find out what msi-file belongs to language and install product
            FileInfo mSetupFile = (FileInfo)mSetupLanguages[selectedLanguage];
            // The Hashtable indexer returns null for a missing key rather than throwing, so a
            // language without a file is logged here.
            if (mSetupFile == null) {
                LoggerHandler.Error(
                    string.Format(@"No setupfile of the language '{0}' found.", selectedLanguage));
                return;
            }
            // Rereads the chosen file so that mProductInfo.FileName names that language's package
            // and not the first file.
            ReadMSI(mSetupFile);
            InstallProduct(silent, installPath, mProductInfo.FileName);
        }

        private void cmdOk_Click(object sender, EventArgs e)
        {
            // setup language
            if (comboBox1.SelectedItem == null) {
                // Without a selection, the dialog stays open.
                return;
            }
            string languageCode = comboBox1.SelectedItem.ToString();
            // The form closes before the install starts, so only the installer's own UI is on
            // screen during the install.
            Close();

            if (mSetupLanguages.ContainsKey(languageCode)) {
                StartInstallProcedure(false, string.Empty, languageCode);
            } else {
                LoggerHandler.Info(string.Format("Setup file for language '{0}' doesn't exist.", languageCode));
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion Dialog

        #region QuietOption

        private static void StartSetupWithoutGUI(string[] arguments)
        {
            try {
                // for quiet options
                InitializePossibleSetupOptions();

                // Switch names come back in lowercase, so "/TargetDir" is still recognized.
                Arguments cliArgs = new Arguments(arguments);

                // Unknown switches, or an argument list that yields no switch names at all, such
                // as a single bare word, end in the help text and no install.
                if (!CheckOptionsKnown(cliArgs.ParameterKeys)) {
                    HandleHelpOption();
                    return;
                }

                //Get all possible setup arguments
                string cliQuiet = cliArgs[OPTION_QUIET];
                string cliTargetDir = cliArgs[OPTION_TARGETDIR];
                string cliLanguage = cliArgs[OPTION_LANGUAGE];
                string cliUninstall = cliArgs[OPTION_UNINSTALL];
                string cliHelp = cliArgs[OPTION_HELP];
                string cliQuestion = cliArgs[OPTION_QUESTION];

                bool silentInstall = false;
                bool uninstall = false;
                int languageCode = Config.DefaultLanguageCode;

                // Only the presence of the switch is checked, so "/quiet:false" still installs
                // silently.
                if (cliQuiet != null) {
                    silentInstall = true;
                }
                if (cliLanguage != null) {
                    // Text that isn't a number, or a value above 32767, throws here, and the catch
                    // below logs it. Typical ids like 1031 fit.
                    languageCode = Convert.ToInt16(cliLanguage);
                }
                if (cliUninstall != null) {
                    uninstall = true;
                }
                if (cliHelp != null || cliQuestion != null) {
                    HandleHelpOption();
                    return;
                }

                // read msi
                if (InitMSI()) {
                    // An uninstall ignores languageCode and uses the product code taken from the
                    // first MSI file.
                    if (uninstall) {
                        UnInstallProduct(silentInstall);
                    } else {
                        // Turns the numeric code into the same native-name key that InitMSI
                        // stored. For 1031 the key is "Deutsch", and StartInstallProcedure logs an
                        // error when no such file exists.
                        string nativeLanguageName = DirectoryFileInfo.CultureInfoNativeName(languageCode);
                        StartInstallProcedure(silentInstall, cliTargetDir, nativeLanguageName);
                    }
                }
            } catch (System.Exception ex) {
                LoggerHandler.Error(ex.Message);
            }
        }

        private static void InitializePossibleSetupOptions()
        {
            // Each call appends the names again to the static collection. The duplicates do not
            // change the outcome, because IsOptionKnown only looks for a match.
            mPossibleSetupOptions.Add(OPTION_QUIET);
            mPossibleSetupOptions.Add(OPTION_TARGETDIR);
            mPossibleSetupOptions.Add(OPTION_LANGUAGE);
            mPossibleSetupOptions.Add(OPTION_UNINSTALL);
            mPossibleSetupOptions.Add(OPTION_HELP);
            mPossibleSetupOptions.Add(OPTION_QUESTION);
        }

        private static bool CheckOptionsKnown(string[] options)
        {
            // An empty key list returns false, so the caller shows the help text.
            if (options.Length > 0) {
                foreach (string option in options) {
                    // Stops at the first unknown name, after logging it.
                    if (!IsOptionKnown(option)) {
                        LoggerHandler.Error(
                            string.Format("Option '{0}' not known.", option));
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        private static bool IsOptionKnown(string option)
        {
            foreach (string setupOption in mPossibleSetupOptions) {
                // The final argument makes the comparison ignore case, so the lowercase key
                // "targetdir" matches "targetDir".
                if (String.Compare(option, setupOption, true) == 0) {
                    return true;
                }
            }
            return false;
        }

        private static void HandleHelpOption()
        {
            // The usage text goes to SetupLogger.txt through the logger, not to a console.
            LoggerHandler.Info("Syntax: Setup.exe [Options]");
            LoggerHandler.Info("Options:");
            LoggerHandler.Info("  /quiet                     All installation steps will be done in silent mode");
            LoggerHandler.Info("  /targetDir:[PathToInstall] Path where the product will be installed");
            LoggerHandler.Info("  /languageCode:[Code]       Language code for the installation setup.");
            LoggerHandler.Info("                             If no language defined, default code(1033) for the");
            LoggerHandler.Info("                             english-installation will be set");
            LoggerHandler.Info("  /uninstall                 Uninstall product");
            LoggerHandler.Info("  /? or /help                Show this usage message");
        }

        #endregion QuietOption
    }
}
