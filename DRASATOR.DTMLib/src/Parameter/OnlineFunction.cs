/*
 * Supplies the path of the XML file that the base parameter view reads. It prefers a file of the
 * same name inside the firmware zip that matches the device's firmware version. That version comes
 * from the first enabled sub-device view in the parameter manager. If no version, zip or matching
 * file is found, or the lookup fails, the path of the file given at construction is used.
 */
using System;
using System.IO;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Parameters = Ixmetia.DTMKit.DeviceDescription.Parameters;
using Ixmetia.DTMKit.Remoting;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.Parameter
{
    public class OnlineFunction : ParameterViewFromXMLFunction
    {
        private readonly DTMBO mBo;

        private readonly FileInfo mFunctionXmlFileFromDataDirectory;
        private readonly FirmwareZipfileManager mFirmwareZipfileManager;

        public OnlineFunction(DTMBObase bo, FirmwareZipfileManager firmwareZipfileManager, FileInfo functionsXmlFile)
            : base(bo)
        {
            // mBo is null when bo is not a DTMBO, and XMLFile then always returns the
            // data-directory file.
            mBo = bo as DTMBO;
            mFirmwareZipfileManager = firmwareZipfileManager;
            mFunctionXmlFileFromDataDirectory = functionsXmlFile;
        }

        protected override string XMLFile
        {
            get
            {
                // Evaluated on every read, so a changed firmware version or enabled sub-device is
                // picked up the next time the path is requested.
                FileInfo fileFromFirmwareZip = null;

                if (mBo != null && mFirmwareZipfileManager != null)
                {
                    Parameters parameters = mBo.Kernel.Configuration.Parameters as Parameters;
                    Manager parameterManager = parameters.Manager as Manager;
                    fileFromFirmwareZip = GetFileFromActualFirmwareZip(parameterManager, mFunctionXmlFileFromDataDirectory.Name);
                }

                if (fileFromFirmwareZip == null)
                {
                    return mFunctionXmlFileFromDataDirectory.FullName;
                }
                else
                {
                    return fileFromFirmwareZip.FullName;
                }
            }
        }

        private FileInfo GetFileFromActualFirmwareZip(Manager paramManager, string fileToSearch)
        {
            string firmware_version = string.Empty;

            try
            {
                // Only the first enabled view counts; later enabled views with other versions are
                // ignored.
                for (int i = 0; i < paramManager.Views.View.Count; i++)
                {
                    DeviceView view = (DeviceView)paramManager.Views[i];
                    if (view.SubDevice.IsEnabled)
                    {
                        firmware_version = view.DeviceFirmwareVersion;
                        break;
                    }
                }

                if (string.IsNullOrEmpty(firmware_version) == false)
                {
                    FirmwareZipfile firmwareZip = mFirmwareZipfileManager.GetFirmwareZipfile(firmware_version);
                    if (firmwareZip != null && firmwareZip.ContainsFile(fileToSearch))
                    {
                        return firmwareZip.GetFile(fileToSearch);
                    }
                }
            }
            catch(Exception ex)
            {
                // firmware_version is still empty if the failure happened before a version was
                // read.
                string message = string.Format("Error while trying to get {0} file from firmware version: {1} ",
                    fileToSearch, firmware_version);

                mBO.Kernel.OnError(message, ex);
            }

            return null;
        }
    }
}
