/*
 * Holds six drive values: capacity, cos phi, current, rotation speed, fieldbus module type and HMI
 * type. Each value is a plain field behind a read/write property. Clone and IsEqualTo copy and
 * compare all six values. Four of the values are also exposed as read-only getters through the
 * IFirmwareParameters interface.
 */
using System;
using DRASATOR.IDTMLib;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
    public class Parameters : IFirmwareParameters
    {
        #region Membervariablen
        private HMIType mHMIType;
        /// <summary>
        /// A new instance reports NoFieldbus until a caller sets FieldbusType. The other fields
        /// start at their type defaults.
        /// </summary>
        private FieldbusModuleType mFieldbusType = FieldbusModuleType.NoFieldbus;
        private double mCapacity;
        private double mCosPi;
        private double mCurrent;
        private Int32 mRotationSpeed;
        #endregion

        #region Consts

        public Parameters()
        {
        }
        #endregion

        #region Properties
        public double Capacity
        {
            get { return mCapacity; }
            set { mCapacity = value; }
        }
        public double CosPi
        {
            get { return mCosPi; }
            set { mCosPi = value; }
        }
        public FieldbusModuleType FieldbusType
        {
            get { return mFieldbusType; }
            set { mFieldbusType = value; }
        }
        public HMIType HMIType
        {
            get { return mHMIType; }
            set { mHMIType = value; }
        }
        public Int32 RotationSpeed
        {
            get { return mRotationSpeed; }
            set { mRotationSpeed = value; }
        }
        public double Current
        {
            get { return mCurrent; }
            set { mCurrent = value; }
        }
        #endregion Properties

        #region Methoden
        /// <summary>
        /// Builds a new instance and copies each of the six values into it through the public
        /// setters.
        /// </summary>
        public Parameters Clone()
        {
            Parameters c = new Parameters();

            c.Capacity = Capacity;
            c.CosPi = CosPi;
            c.RotationSpeed = RotationSpeed;
            c.Current = Current;
            c.FieldbusType = FieldbusType;
            c.HMIType = HMIType;
            return c;
        }

        /// <summary>
        /// Checks the six values in a fixed order and returns false at the first mismatch. The
        /// doubles use exact comparison, so 0.1 + 0.2 and 0.3 count as different, and a NaN field
        /// never equals anything, even itself. A null argument is dereferenced and throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEqualTo(Parameters parameters)
        {
            if (this.Capacity != parameters.Capacity)
            {
                return false;
            }
            else if (this.CosPi != parameters.CosPi)
            {
                return false;
            }
            else if (this.FieldbusType != parameters.FieldbusType)
            {
                return false;
            }
            else if (this.HMIType != parameters.HMIType)
            {
                return false;
            }
            else if (this.RotationSpeed != parameters.RotationSpeed)
            {
                return false;
            }
            else if (this.Current != parameters.Current)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Explicit interface members read the same backing fields as the public properties.
        /// Callers holding only the interface can read these values but not change them.
        /// </summary>
        double IFirmwareParameters.Capacity
        {
            get { return mCapacity; }
        }

        double IFirmwareParameters.Current
        {
            get { return mCurrent; }
        }

        double IFirmwareParameters.CosPi
        {
            get { return mCosPi; }
        }

        int IFirmwareParameters.RotationSpeed
        {
            get { return mRotationSpeed; }
        }

        #endregion
    }
}
