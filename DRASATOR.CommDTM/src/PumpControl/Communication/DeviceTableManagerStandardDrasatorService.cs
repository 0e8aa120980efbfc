/*
 * Answers device identification and parameter reads for pump-control devices by overriding hooks
 * of DeviceTableManagerCommon and sending every request through a LowLevelIOWrapper.
 * ReadDeviceIdentification maps a numeric identification code to a small reader. Each reader sends
 * one function request and uses GetData to pick a field from the semicolon-separated reply. SVN
 * data is requested once and then reused from two fields until OnBeforeReadDeviceInformation
 * clears them. Identification codes 137–139 and ReadDeviceInformationHmi all read from that cache.
 */
using System;
using System.Globalization;

using DRASATOR.CommDTM.Communication;
using DRASATOR.DTMLib.Communication;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.LevelControlLib;
using DRASATOR.LevelControlLib.Communication;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.CommDTM.PumpControl.Communication
{
    public class DeviceTableManagerStandardDrasatorService : DeviceTableManagerCommon
    {
        /// <summary>
        /// Set once by the constructor; every device request in this class goes through it.
        /// </summary>
        private LowLevelIOWrapper mLowLevelIOWrapper;
        /// <summary>
        /// Caches one SVN reply per device-information pass so codes 137–139 and the HMI read cost
        /// one request.
        /// </summary>
        private bool mSvnCommandExecuted = false;
        /// <summary>
        /// Holds the raw SVN reply only when the request succeeded and is "" otherwise, so the
        /// GetSVN_* helpers then fall back to their defaults.
        /// </summary>
        private string mSvnInfo = "";

        public DeviceTableManagerStandardDrasatorService(DeviceProtocolType deviceProtocolType, KitLogger ioLogger, DRASATOR.DTMLib.Engine.Kernel kernel, LowLevelIOWrapper lowLevelIOWrapper)
            : base(deviceProtocolType, ioLogger, kernel)
        {
            mLowLevelIOWrapper = lowLevelIOWrapper;
        }

        protected override string OnReadParameter(int busId, int internalId, Ixmetia.ProtocolContract.ParameterDataType parameterDataType, ProtocolSettings protocolSettings, bool usedForPing, out bool commandSuccessfull, out byte[] hdrInfo, out NACKErrorCode nackErrorCode)
        {
            // This override has no header data to return, so hdrInfo is always an empty array.
            hdrInfo = new byte[0];
            // busId and usedForPing are not used here; the parameter is addressed only by
            // internalId, cast to uint.
            return mLowLevelIOWrapper.UploadParameterOnce((uint)internalId, parameterDataType, protocolSettings, out commandSuccessfull, out nackErrorCode);
        }

        protected override void OnBeforeReadDeviceInformation(DeviceIdentificationInfo deviceIdentificationInfo, ProtocolSettings protocolSettings)
        {
            // The base hook runs first, and the SVN cache is reset after it.
            base.OnBeforeReadDeviceInformation(deviceIdentificationInfo, protocolSettings);
            // The cache is cleared before each identification pass so another device's data is not
            // reused.
            mSvnCommandExecuted = false;
            mSvnInfo = "";
        }

        protected override string ReadDeviceIdentification(byte deviceIdentificationCode, ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            // These defaults cover the switch: only case 130 can change the NACK code, and each
            // branch sets hasBytesReceived itself.
            nackErrorCode = NACKErrorCode.NO_NACK;
            commandSuccessfull = false;
            switch (deviceIdentificationCode)
            {
                case 4:
                    return ReadProductId(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                case 5:
                    return ReadDeviceId(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                case 128:
                    // Returns an empty string as success without any device traffic.
                    return ReadSerialNumber(out commandSuccessfull, out hasBytesReceived);
                case 130:
                    return ReadFirmwareVersion(protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
                case 133:
                    return ReadVariantCode(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                case 137:
                    // SVN fields are semicolon separated: index 1 is the directory, 2 the modified
                    // flag and 3 the timestamp.
                    ReadSubversionInfo(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                    return GetSVN_Directory(mSvnInfo);
                case 138:
                    ReadSubversionInfo(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                    // bool.ToString yields "True" or "False".
                    return GetSVN_Modified(mSvnInfo).ToString();
                case 139:
                    ReadSubversionInfo(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                    // DateTime.ToString formats with the current culture, and a missing or
                    // unparsable timestamp prints DateTime.MinValue.
                    return GetSVN_DateTime(mSvnInfo).ToString();
                default:
                    // An unknown code sends nothing and returns "" with commandSuccessfull left
                    // false.
                    hasBytesReceived = false;
                    return "";
            }
        }

        private string ReadSerialNumber(out bool commandSuccessfull, out bool hasBytesReceived)
        {
            // Both flags are set to true, so the caller treats the empty string as a successful
            // read.
            commandSuccessfull = true;
            hasBytesReceived = true;
            return string.Empty;
        }

        protected void ReadSubversionInfo(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            commandSuccessfull = false;
            // Even a failed request marks the cache as done, so later calls report success with an
            // empty SVN string.
            if (!mSvnCommandExecuted)
            {
                // The old reply is cleared before the request, so a failed request leaves "" and
                // no stale data.
                mSvnInfo = "";
                string svnInfo = mLowLevelIOWrapper.TransmitFdtJobToDeviceStringOnce(FunctionCodes.GET_SVN, "", Ixmetia.ProtocolContract.ParameterDataType.NoType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
                mSvnCommandExecuted = true;
                if (commandSuccessfull)
                {
                    mSvnInfo = svnInfo;
                }
            }
            else
            {
                // The cached path does no device traffic and reports success even if the first
                // request failed.
                commandSuccessfull = true;
                hasBytesReceived = true;
            }
        }

        private string GetSVN_Directory(string svnInfo)
        {
            if (svnInfo.Length > 0)
            {
                // Field 0 is not used here; the directory is taken from field 1.
                return GetData(svnInfo, 1);
            }
            return string.Empty;
        }

        private bool GetSVN_Modified(string svnInfo)
        {
            if (svnInfo.Length > 0)
            {
                // A reply with fewer than three fields gives "" here and so reads as unmodified.
                string modified = GetData(svnInfo, 2);
                if (modified.Length > 0)
                {
                    switch (modified)
                    {
                        // Only "1" means modified; empty or unknown values count as unmodified.
                        case "0":
                            return false;
                        case "1":
                            return true;
                        default:
                            return false;
                    }
                }
            }
            return false;
        }

        private DateTime GetSVN_DateTime(string svnInfo)
        {
            if (svnInfo.Length > 0)
            {
                try
                {
                    // A reply with fewer than four fields gives "", which skips parsing and
                    // returns DateTime.MinValue.
                    string dateTime = GetData(svnInfo, 3);
                    if (dateTime.Length > 0)
                    {
                        // The fixed format is read with the invariant en-US culture, e.g.
                        // "2019/03/05 14:07:33"; bad text yields DateTime.MinValue.
                        IFormatProvider culture = new CultureInfo("en-US", false);
                        // ParseExact throws on text that doesn't match the format, and the catch
                        // below turns that into DateTime.MinValue.
                        return DateTime.ParseExact(dateTime, "yyyy/MM/dd HH:mm:ss", culture);
                    }
                }
                catch (Exception)
                {
                }
            }
            return DateTime.MinValue;
        }

        private string ReadProductId(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            string productId = mLowLevelIOWrapper.TransmitFdtJobToDeviceStringOnce(FunctionCodes.GETPRODUCTID, "", Ixmetia.ProtocolContract.ParameterDataType.NoType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            if (commandSuccessfull)
            {
                // The product ID is field 1 of the reply, e.g. "a;P42" gives "P42".
                return GetData(productId, 1);
            }
            // Failure returns null here, while ReadDeviceId and ReadFirmwareVersion return "".
            return null;
        }

        protected override DeviceTableEntryHmi ReadDeviceInformationHmi(ProtocolSettings protocolSettings, DeviceTable deviceTable, DeviceIdentificationInfo deviceIdentificationInfo)
        {
            // The base entry is built first, and its SVN fields are overwritten only when the SVN
            // read succeeds.
            DeviceTableEntryHmi deviceTableEntry = base.ReadDeviceInformationHmi(protocolSettings, deviceTable, deviceIdentificationInfo);
            // SVN data is optional; its failure is logged and the base entry is still returned.
            try
            {
                bool commandSuccessfull;
                bool hasBytesReceived;
                // If codes 137–139 were already read in this pass, this call reuses the cache and
                // sends no request.
                ReadSubversionInfo(protocolSettings, out commandSuccessfull, out hasBytesReceived);
                if (commandSuccessfull)
                {
                    deviceTableEntry.SVN_DateTime = GetSVN_DateTime(mSvnInfo);
                    deviceTableEntry.SVN_Directory = GetSVN_Directory(mSvnInfo);
                    deviceTableEntry.SVN_Modified = GetSVN_Modified(mSvnInfo);
                }
            }
            catch (Exception ex)
            {
                IOLogger.Error("Failure in 'ReadDeviceInformationHmi' of DeviceTableManagerDrasatorService.", ex);
            }
            return deviceTableEntry;
        }

        private string ReadDeviceId(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            FunctionCodes functionCode = FunctionCodes.CMD_GET_DEVICE_ID;
            string response = mLowLevelIOWrapper.TransmitFdtJobToDeviceStringOnce(functionCode, "", Ixmetia.ProtocolContract.ParameterDataType.NoType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            // commandSuccessfull stays true even when the echo check or number parse fails below,
            // so a successful command can still return "".
            if (commandSuccessfull)
            {
                string realCommand = GetData(response, 0);
                try
                {
                    // Field 0 echoes the function code; the ID is taken only when the echo
                    // matches, and non-numeric text is silently ignored.
                    if (Convert.ToInt32(realCommand) == (int)functionCode)
                    {
                        string deviceIdString = GetData(response, 1);
                        try
                        {
                            // For a reply "<code>;255" this yields 255, which is returned as "FF".
                            // An empty or non-numeric field throws and is swallowed.
                            int deviceId = Convert.ToInt32(deviceIdString);
                            // The decimal ID is shown as hex, e.g. 255 becomes "FF".
                            return deviceId.ToString("X");
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            // Every failure path ends here with "", never null.
            return "";
        }

        private string ReadVariantCode(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived)
        {
            string variantCode = mLowLevelIOWrapper.TransmitFdtJobToDeviceStringOnce(FunctionCodes.GET_VARIANT_CODE, "", Ixmetia.ProtocolContract.ParameterDataType.NoType, protocolSettings, out commandSuccessfull, out hasBytesReceived);
            if (commandSuccessfull)
            {
                // As with ReadProductId, the value is field 1 on success, and null is returned on
                // failure.
                return GetData(variantCode, 1);
            }
            return null;
        }

        private string ReadFirmwareVersion(ProtocolSettings protocolSettings, out bool commandSuccessfull, out bool hasBytesReceived, out NACKErrorCode nackErrorCode)
        {
            // Unlike the other readers, this one uses ExecuteFunctionStringOnce with a numeric
            // function id rather than a FunctionCodes value. It is also the only reader that hands
            // a NACK code back to the caller.
            string firmwareVersion = mLowLevelIOWrapper.ExecuteFunctionStringOnce(65562u, Ixmetia.ProtocolContract.ParameterDataType.String, protocolSettings, out commandSuccessfull, out hasBytesReceived, out nackErrorCode);
            if (commandSuccessfull)
            {
                // On success the version is field 1. On failure the result is "", and
                // nackErrorCode carries the device's reason.
                return GetData(firmwareVersion, 1);
            }
            return "";
        }

        /// <summary>
        /// Returns the index-th semicolon field, or "" when the response is null, empty or too
        /// short.
        /// </summary>
        protected string GetData(string response, int index)
        {
            if (response != null && response.Length > 0)
            {
                // Split keeps empty fields, so "a;;c" at index 1 gives "" rather than "c".
                string[] parts = response.Split(';');
                // For "a;b", index 1 returns "b", while index 2 fails this check (2 parts < 3) and
                // returns "".
                if (parts.Length >= index + 1)
                {
                    return parts[index];
                }
            }
            return "";
        }
    }
}
