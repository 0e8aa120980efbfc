/*
 * Keeps key material per driver in a static dictionary and transforms byte arrays by XOR with two
 * derived key sequences. Encrypt and decrypt share one routine, because applying the same XOR
 * twice restores the input. SetEncryptionSettings registers or updates A, B, S and, optionally, a
 * device id and serial number for a driver, and ReleaseEncryption removes the entry.
 * EncryptDecrypt combines Get1, a two-byte CRC16 value from the device id and serial number, with
 * Get2, a byte sequence built from S, A and B. When a driver has no entry, PumpMeter.Settings
 * defaults and device id 0 are used.
 */
using System;
using System.Text;
using DRASATOR.DTMLib.Drivers;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Util;

namespace DRASATOR.CommDTM.Communication.Modbus.DrasatorModbus
{
    internal static class DrasatorModbusEncryption
    {
        private class EncryptionSettings
        {
            /// <summary>
            /// Set when either the device id or the serial number was supplied; it decides whether
            /// an update overwrites both device fields.
            /// </summary>
            internal bool IsDeviceIdAndSerialNumberSet;
            internal byte[] A { get; set; }

            internal byte[] B { get; set; }

            internal uint DeviceId { get; set; }

            internal byte[] S { get; set; }

            internal string SerialNumber { get; set; }
        }

        /// <summary>
        /// Shared by all callers in the process and keyed by driver instance; entries stay until
        /// ReleaseEncryption is called.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<DTMLib.Drivers.IDriver, EncryptionSettings> mEncryptionSettings = new System.Collections.Generic.Dictionary<IDriver, EncryptionSettings> ();

        /// <summary>
        /// Does nothing when the driver has no entry.
        /// </summary>
        internal static void ReleaseEncryption(DTMLib.Drivers.IDriver driver)
        {
            if(mEncryptionSettings.ContainsKey(driver))
            {
                mEncryptionSettings.Remove(driver);
            }
        }

        /// <summary>
        /// Supplying only one of deviceId or serialNumber still marks both as set. Updating an
        /// existing entry then overwrites the other with its default, e.g. passing deviceId 5 alone
        /// sets a stored serial number to null.
        /// </summary>
        internal static void SetEncryptionSettings(DTMLib.Drivers.IDriver driver, byte[] aValue, byte[] bValue, byte[] sValue, uint? deviceId = null, string serialNumber = null)
        {
            var encryptionSettings = new EncryptionSettings
            {
                A = aValue,
                B = bValue,
                S = sValue
            };

            if (deviceId.HasValue)
            {
                encryptionSettings.IsDeviceIdAndSerialNumberSet = true;
                encryptionSettings.DeviceId = deviceId.Value;
            }
            if (serialNumber != null)
            {
                encryptionSettings.IsDeviceIdAndSerialNumberSet = true;
                encryptionSettings.SerialNumber = serialNumber;
            }

            SetEncryptionSettings(driver, encryptionSettings);
        }

        /// <summary>
        /// An existing entry is updated in place: keys are always replaced, while the device fields
        /// are kept unless the new settings flag them as set.
        /// </summary>
        private static void SetEncryptionSettings(DTMLib.Drivers.IDriver driver, EncryptionSettings encryptionSettings)
        {
            if (mEncryptionSettings.ContainsKey(driver))
            {
                var orig = mEncryptionSettings[driver];
                orig.A = encryptionSettings.A;
                orig.B = encryptionSettings.B;
                orig.S = encryptionSettings.S;

                if(encryptionSettings.IsDeviceIdAndSerialNumberSet)
                {
                    orig.DeviceId = encryptionSettings.DeviceId;
                    orig.SerialNumber = encryptionSettings.SerialNumber;
                }
            }
            else
            {
                mEncryptionSettings.Add(driver, encryptionSettings);
            }
        }

        /// <summary>
        /// Identical to EncryptValue because the XOR transform is its own inverse.
        /// </summary>
        internal static byte[] DecryptValue (DTMLib.Drivers.IDriver driver, byte[] encryptedValue)
        {
            return EncryptDecrypt (driver, encryptedValue);
        }

        internal static byte[] EncryptValue (DTMLib.Drivers.IDriver driver, byte[] decryptedvalue)
        {
            return EncryptDecrypt (driver, decryptedvalue);
        }

        /// <summary>
        /// Byte i is XORed with a2[i % 2] and vs2[i % 16], e.g. byte 17 uses a2[1] and vs2[1]. Get2
        /// must therefore return at least 16 bytes, or an IndexOutOfRangeException is thrown. An
        /// empty input gives an empty result, and XOR of two bytes stays within 0 to 255, so
        /// Convert.ToByte does not overflow.
        /// </summary>
        private static byte[] EncryptDecrypt (DTMLib.Drivers.IDriver driver, byte[] value)
        {
            System.Collections.ArrayList temp = new System.Collections.ArrayList ();
            byte[] a2 = Get1 (driver);
            // The two-byte Get1 value is used with its bytes swapped.
            System.Array.Reverse (a2);
            byte[] vs2 = Get2 (driver);

            for (int i = 0; i < value.Length; i++)
            {
                byte element = Convert.ToByte(value[i] ^ a2[i % 2] ^ vs2[i % 16]);
                temp.Add (element);
            }

            return (byte[]) temp.ToArray (typeof (byte));
        }

        /// <summary>
        /// Computes CRC16 over the device id as four little-endian bytes. When a serial number is
        /// present, the first two bytes of its ISO Latin-1 CRC16 are XORed in; otherwise the device
        /// id CRC is returned as is. Without an entry, the device id is 0 and there is no serial
        /// number.
        /// </summary>
        private static byte[] Get1 (DTMLib.Drivers.IDriver driver)
        {
            var deviceValues = mEncryptionSettings.ContainsKey(driver) ? mEncryptionSettings[driver] : null;
            string serialNumber = (deviceValues == null || deviceValues.SerialNumber == null) ? "" : deviceValues.SerialNumber;
            uint deviceId = (deviceValues == null) ? 0 : deviceValues.DeviceId;

            byte[] act1 = new byte[2];
            byte[] deviceIdBytes = ParameterDataTypeUtil.GetNumeralValueAsLittleEndianBytes (deviceId, Ixmetia.ProtocolContract.ParameterDataType.UInt32);
            Ixmetia.DTMKit.Drivers.RS232.CRCTool ctDeviceId = new Ixmetia.DTMKit.Drivers.RS232.CRCTool ();
            ctDeviceId.Init (Ixmetia.DTMKit.Drivers.RS232.CRCTool.CRCCode.CRC16);
            byte[] deviceIdCrc = ctDeviceId.CalculateCRCFast (deviceIdBytes);

            if (!string.IsNullOrEmpty (serialNumber))
            {
                byte[] serialNumberBytes = Ixmetia.DTMKit.Util.Encoding.IsoLatin1.GetBytes (serialNumber);
                Ixmetia.DTMKit.Drivers.RS232.CRCTool ctSerialNumber = new Ixmetia.DTMKit.Drivers.RS232.CRCTool ();
                ctSerialNumber.Init (Ixmetia.DTMKit.Drivers.RS232.CRCTool.CRCCode.CRC16);
                byte[] serialNumberCrc = ctSerialNumber.CalculateCRCFast (serialNumberBytes);

                for (int i = 0; i < act1.Length; i++)
                {
                    act1[i] = Convert.ToByte (deviceIdCrc[i] ^ serialNumberCrc[i]);
                }
            }
            else
            {
                act1 = deviceIdCrc;
            }

            return act1;
        }

        /// <summary>
        /// Concatenates S reversed, A with its first byte minus 10, and B without its first byte.
        /// Example: S={1,2}, A={20}, B={9,7,8} gives {2,1,10,7,8}. The first byte wraps, so 5
        /// becomes 251. A and B must not be empty, and the stored arrays are copied, never
        /// modified.
        /// </summary>
        private static byte[] Get2 (DTMLib.Drivers.IDriver driver)
        {
            var deviceValues = mEncryptionSettings.ContainsKey (driver) ? mEncryptionSettings[driver] : null;
            // The locals are offset from their sources: aValue holds S, bValue holds A and cValue
            // holds B.
            byte[] aValue = deviceValues == null ? DRASATOR.CommDTM.DeviceTypes.PumpMeter.Settings.S : deviceValues.S;
            byte[] bValue = deviceValues == null ? DRASATOR.CommDTM.DeviceTypes.PumpMeter.Settings.A : deviceValues.A;
            byte[] cValue = deviceValues == null ? DRASATOR.CommDTM.DeviceTypes.PumpMeter.Settings.B : deviceValues.B;

            byte[] byValue = new byte[aValue.Length];
            aValue.CopyTo (byValue, 0);
            System.Array.Reverse (byValue);
          
            byte[] vValue = new byte[bValue.Length];
            bValue.CopyTo (vValue, 0);
            vValue[0] = (byte)(vValue[0] - 10);
          
            byte[] bw = new byte[cValue.Length - 1];
            Buffer.BlockCopy (cValue, 1, bw, 0, bw.Length);

            byte[] vval = new byte[byValue.Length + vValue.Length + bw.Length];
            byValue.CopyTo (vval, 0);
            vValue.CopyTo (vval, byValue.Length);
            bw.CopyTo (vval, (byValue.Length + vValue.Length));

            return vval;
        }
    }
}
