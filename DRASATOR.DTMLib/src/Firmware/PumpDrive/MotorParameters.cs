using System.Collections.Generic;

using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
    /// <summary>
    /// Holds a drive's motor parameters together with the fieldbus and HMI type they were read
    /// with, and can compare them with a reference list.
    /// </summary>
    public class MotorParameters : IMotorParameters
    {
        
        #region ctors
        /// <summary>
        /// Starts empty and not valid; Valid stays false until something sets it.
        /// </summary>
        public MotorParameters()
        {
            this.MotorParameterCollection = new List<MotorParameter>();
        }

        /// <summary>
        /// The passed list is kept as is, not copied, and the instance counts as valid at once.
        /// </summary>
        public MotorParameters(List<MotorParameter> motorParameterCollection)
        {
            this.MotorParameterCollection = motorParameterCollection;
            this.Valid = true;
        }
        #endregion ctors

        public DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType FieldbusType
        {
            get { return mFieldbusType; }
            set { mFieldbusType = value; }
        }
        /// <summary>
        /// Starts at -1, outside the normal enum values, so an unset fieldbus type can be told
        /// apart from a real one.
        /// </summary>
        private DRASATOR.IDTMLib.BinaryLoading.FieldbusModuleType mFieldbusType = unchecked((FieldbusModuleType)(-1));

        public DRASATOR.IDTMLib.BinaryLoading.HMIType HMIType
        {
            get { return mHMIType; }
            set { mHMIType = value; }
        }
        private DRASATOR.IDTMLib.BinaryLoading.HMIType mHMIType;


        #region Public methods
        /// <summary>
        /// Deep copy: each parameter is rebuilt from its four fields, so editing the clone never
        /// changes this instance's parameters.
        /// </summary>
        public MotorParameters Clone()
        {
            MotorParameters clone = new MotorParameters();
            foreach (MotorParameter sourceMotorParameter in this.MotorParameterCollection)
            {
                clone.MotorParameterCollection.Add(new MotorParameter() { 
                    InternalId = sourceMotorParameter.InternalId, 
                    ParameterIndex = sourceMotorParameter.ParameterIndex, 
                    Factor = sourceMotorParameter.Factor, 
                    RawValue = sourceMotorParameter.RawValue
                });
            }
            clone.FieldbusType = this.FieldbusType;
            clone.HMIType = this.HMIType;
            // Valid is copied last because the parameterless constructor leaves it false.
            clone.Valid = this.Valid;

            return clone;
        }
        #endregion Public methods


        #region IMotorParameters implementation

        public List<MotorParameter> MotorParameterCollection { get; private set; }

        /// <summary>
        /// Gets the motor parameter collection.
        /// </summary>
        /// <value>
        /// The motor parameter collection.
        /// </value>
        List<IMotorParameter> IMotorParameters.MotorParameterCollection
        {
            get
            {
                // Builds a new list on every call, so adding to or removing from the result does
                // not change the stored collection.
                return this.MotorParameterCollection.ConvertAll<IMotorParameter>((sourceMotorParameter) =>
                {
                    return sourceMotorParameter;
                });
            }
        }

        /// <summary>
        /// Gets a value indicating whether the motor parameters are valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the motor parameters are valid; otherwise, <c>false</c>.
        /// </value>
        public bool Valid
        {
            get;
            set;
        }

        /// <summary>
        /// Compares the motor parameter collection to the given collection.
        /// This compare method is used to compare the motor paramater of the connected device and the corresponding motor parameters of the versions file.
        /// </summary>
        /// <param name="motorParameterCollectionToCompare">The motor parameter collection to compare.</param>
        /// <returns><c>true</c> if the motor parameters are equal; otherwise, <c>false</c>.</returns>
        bool IMotorParameters.MotorParameterCollectionIsEqualTo(List<IMotorParameter> motorParameterCollectionToCompare)
        {
            // Every entry must really be a MotorParameter, or the cast throws
            // InvalidCastException; the comparison always uses all properties.
            return AreMotorParametersEqual(this.MotorParameterCollection, motorParameterCollectionToCompare.ConvertAll<MotorParameter>((mp) => { return (MotorParameter)mp; }), false);
        }

        #endregion IMotorParameters implementation

        /// <summary>
        /// Compares the motor parameter collection to the given collection.
        /// </summary>
        /// <param name="motorParameterCollection">The motor parameter collection.</param>
        /// <param name="motorParameterCollectionFromVersionsFile">The motor parameter collection from the versions file.</param>
        /// <param name="compareMotorParametersByScaledValueOnly">if set to <c>true</c> only the scaled values of the parameters are compared;
        /// otherwise all properties are compared.</param>
        /// <returns></returns>
        public static bool AreMotorParametersEqual(List<MotorParameter> motorParameterCollection, List<MotorParameter> motorParameterCollectionFromVersionsFile, bool compareMotorParametersByScaledValueOnly)
        {
            // Both lists must be non-null and of equal length; otherwise the result is false
            // without looking at any entry.
            bool equals = true;
            
            if (motorParameterCollection != null && motorParameterCollectionFromVersionsFile != null)
            {
                if (motorParameterCollection.Count == motorParameterCollectionFromVersionsFile.Count)
                {
                    if (compareMotorParametersByScaledValueOnly)
                    {
                        equals = AreMotorParametersOnlyScaledValueEqual(motorParameterCollection, motorParameterCollectionFromVersionsFile);
                    }
                    else
                    {
                        equals = AreMotorParametersAllPropsEqual(motorParameterCollection, motorParameterCollectionFromVersionsFile);
                    }
                }
                else
                {
                    equals = false;
                }
            }
            else
            {
                equals = false;
            }

            return equals;
        }

        /// <summary>
        /// Compares the passed motor parameterss on all their properties.
        /// </summary>
        /// <param name="motorParameterCollection"></param>
        /// <param name="motorParameterCollectionFromVersionsFile"></param>
        /// <returns></returns>
        private static bool AreMotorParametersAllPropsEqual(List<MotorParameter> motorParameterCollection, List<MotorParameter> motorParameterCollectionFromVersionsFile)
        {
            // Matches by InternalId, so order does not matter; the first missing or differing
            // parameter stops the loop with false.
            bool equals = true;
            foreach (MotorParameter motorParameter in motorParameterCollection)
            {
                // Find returns the first match only, so a duplicate InternalId in the reference
                // list is never looked at.
                MotorParameter matchingMotorParameter = motorParameterCollectionFromVersionsFile.Find((m) => { return m.InternalId == motorParameter.InternalId; });
                if (matchingMotorParameter != null)
                {
                    equals = motorParameter.IsEqual(matchingMotorParameter);
                }
                else
                {
                    equals = false;
                    break;
                }

                if (!equals)
                {
                    break;
                }
            }

            return equals;
        }

        /// <summary>
        /// Compares the passed motor parameterss only on their scaled values.
        /// </summary>
        /// <param name="motorParameterCollection"></param>
        /// <param name="motorParameterCollectionFromVersionsFile"></param>
        /// <returns></returns>
        private static bool AreMotorParametersOnlyScaledValueEqual(List<MotorParameter> motorParameterCollection, List<MotorParameter> motorParameterCollectionFromVersionsFile)
        {
            // Compares by position, not by id, so both lists must be in the same order; equal
            // Count keeps the index in range.
            bool equals = true;
            for (int i = 0; i < motorParameterCollection.Count; i++)
            {
                // A scaled value of -1 counts as "not set" and is skipped, so it matches any
                // reference value.
                if (motorParameterCollection[i].ScaledValue != -1)
                {
                    equals = motorParameterCollection[i].IsScaledValueEqual(motorParameterCollectionFromVersionsFile[i]);
                }

                if (!equals)
                {
                    break;
                }
            }

            return equals;
        }


        /// <summary>
        /// Gives "id : scaledValue" pairs joined by ", ", for example "3 : 1.5, 7 : 400".
        /// </summary>
        public override string ToString()
        {
            if (this.MotorParameterCollection.Count > 0)
            {
                string stringBuilder = "";

                foreach (MotorParameter motorParameter in this.MotorParameterCollection)
                {
                    if (!string.IsNullOrEmpty(stringBuilder))
                    {
                        stringBuilder += ", ";
                    }
                    stringBuilder += string.Format("{0} : {1}", motorParameter.InternalId, motorParameter.ScaledValue);
                }

                return stringBuilder;
            }
            else
            {
                return "No motor parameters.";
            }
        }
    }
}
