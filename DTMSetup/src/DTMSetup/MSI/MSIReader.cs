/*
 * Opens an MSI package read-only through the Windows Installer COM automation object and fills an
 * MSIInfo with the package's file name, UpgradeCode, ProductName and ProductCode. The
 * constructor's order matters: the installer object is needed to open the database, and
 * UpgradeCode must be read before the installed check, because that check searches related
 * products by this code. When exactly one installed product shares the UpgradeCode, its code
 * replaces the package's own ProductCode, so an uninstall targets what is actually installed.
 */
using System;
using DTMSetup.InformationLogger;
using WindowsInstaller;

namespace DTMSetup.MSI
{
    public class MSIReader
    {
        private Installer mInstaller;
        private Database mDatabase;
        /// <summary>
        /// Created here and filled by InitInfo, so Info is never null, though its strings may be
        /// empty after failed reads.
        /// </summary>
        private MSIInfo mInfo = new MSIInfo();

        public MSIInfo Info { get { return mInfo; } }

        public MSIReader(string msiFile)
        {
            mInstaller = InitInstaller();
            this.mDatabase = InitDatabase(msiFile);
            InitInfo(msiFile);
        }

        private Installer InitInstaller()
        {
            try {
                // A failed COM lookup or creation is logged, and null is returned.
                Type type = Type.GetTypeFromProgID("WindowsInstaller.Installer");
                return (Installer)Activator.CreateInstance(type);
            } catch (System.Exception ex) {
                LoggerHandler.Error(ex.Message);
            }
            return null;
        }

        private Database InitDatabase(string msiFile)
        {
            return mInstaller.OpenDatabase(msiFile, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
        }

        private void InitInfo(string msiFileName)
        {
            mInfo.FileName = msiFileName;

            // from database
            mInfo.UpgradeCode = GetPropertyValue("UpgradeCode");
            mInfo.ProductName = GetPropertyValue("ProductName");

            if (ProductIsInstalled()) {
                mInfo.IsProductInstalled = true;
                mInfo.ProductCode = GetInstalledProductCode();
            } else {
                mInfo.IsProductInstalled = false;
                mInfo.ProductCode = GetPropertyValue("ProductCode");
            }
        }

        private string GetPropertyValue(string propertyName)
        {
            string propertyValue = "";
            try {
                if (mDatabase != null) {
                    // The Property table has Property and Value columns, so record[2] is the
                    // value. A missing property makes Fetch return null, the index then throws,
                    // and the catch turns this into a logged error and an empty string.
                    View view = mDatabase.OpenView(
                        "SELECT * FROM Property WHERE Property = ?");
                    // A one-field record bound to the single "?" marker in the query.
                    Record parameters = mInstaller.CreateRecord(1);
                    parameters[1] = propertyName;
                    view.Execute(parameters);
                    Record record = view.Fetch();
                    propertyValue = record[2];
                }
            } catch (System.Exception ex) {
                LoggerHandler.Error(ex.Message);
            }
            return propertyValue;
        }

        private bool ProductIsInstalled()
        {
            return (GetInstalledProducts() != null);
        }

        private StringList GetInstalledProducts()
        {
            // A missing UpgradeCode comes back as "", not null, so both cases are checked.
            if (!string.IsNullOrEmpty(mInfo.UpgradeCode)) {
                // Lists the product codes of installed products that are registered under this
                // upgrade code.
                StringList productCodes = mInstaller.get_RelatedProducts(mInfo.UpgradeCode);
                if (productCodes.Count > 0) {
                    // Only a single match counts as installed. With two or more, every code is
                    // logged and null is returned, so ProductCode falls back to the package's own
                    // value.
                    if (productCodes.Count == 1) {
                        return productCodes;
                    } else {
                        LoggerHandler.Error("Several products with the same 'UpgradeCode' installed!");
                        foreach (string productCode in productCodes) {
                            LoggerHandler.Info(productCode);
                        }
                    }
                }
            }
            return null;
        }

        private string GetInstalledProductCode()
        {
            // Queries the installer again instead of reusing the result from ProductIsInstalled.
            StringList productCodes = GetInstalledProducts();
            if (productCodes != null) {
                return productCodes[0];
            }
            return string.Empty;
        }
    }

    public class MSIInfo
    {
        public string UpgradeCode;
        public string ProductName;
        public string ProductCode;
        public bool IsProductInstalled;
        public string FileName;
    }

}
