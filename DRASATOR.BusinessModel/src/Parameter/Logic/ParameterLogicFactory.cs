/*
 * Maps parameter descriptors to the logic objects that convert and validate their values. Each
 * factory builds one instance of each logic class and shares it across every lookup. The logic is
 * chosen by the exact runtime type of the descriptor's data object, except that a bit-mask
 * parameter descriptor always gets the single BitMaskParameterLogic.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.DataObjectDescriptors;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Parameter.Logic
{
    /// <summary>
    /// This class is an FDT Object which returns a interface of a parameter logic type. 
    /// </summary>
    public class ParameterLogicFactory : RemotingObject, IParameterLogicFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterLogicFactory" /> class.
        /// PRE: -
        /// POST: -
        /// </summary>
        public ParameterLogicFactory(IKernel kernel, IParameterManager parameterManager)
        {
            // Keys are exact runtime types, so a class derived from one of these descriptors has
            // no entry and makes the lookup throw. Every logic except the list logic also receives
            // the parameter manager.
            mParameterLogics
                = new Dictionary<Type, IBaseLogic>
                      {
                          { typeof(FloatDataObjectDescriptor), new FloatParameterLogic(kernel, parameterManager) },
                          { typeof(UIntDataObjectDescriptor), new UIntParameterLogic(kernel, parameterManager) },
                          { typeof(IntDataObjectDescriptor), new IntParameterLogic(kernel, parameterManager) },
                          { typeof(StringDataObjectDescriptor), new StringParameterLogic(kernel, parameterManager) },

                          { typeof(EnumDataObjectDescriptor), new EnumParameterLogic(kernel, parameterManager) },
                          { typeof(BoolDataObjectDescriptor), new BoolParameterLogic(kernel, parameterManager) },
                          { typeof(UIntArrayDataObjectDescriptor), new UIntArrayParameterLogic(kernel, parameterManager) },
                          { typeof(ListDataObjectDescriptor), new ListDataParameterLogic(kernel) },
                      };
        }

        #region IParameterLogicFactory Members

        public TLogic GetParameterLogic<TLogic>(DataObjectDescriptor dataObjectDescriptor) where TLogic : class, IBaseLogic
        {
            if (dataObjectDescriptor == null)
            {
                throw new ArgumentNullException("dataObjectDescriptor");
            }

            // An unknown descriptor type raises KeyNotFoundException naming the type and internal
            // id, rather than returning null.
            if (!mParameterLogics.ContainsKey(dataObjectDescriptor.GetType()))
            {
                throw new KeyNotFoundException
                    (String.Format("ParameterLogicFactory cannot find ParameterLogic for type '{0}' with internal id '{1}'",
                                   dataObjectDescriptor.GetType(),
                                   dataObjectDescriptor.InternalId));
            }

            // The as cast yields null when the stored logic does not implement TLogic, so a caller
            // asking for the wrong interface gets null rather than an exception.
            return mParameterLogics[dataObjectDescriptor.GetType()] as TLogic;
        }

        /// <summary>
        /// Gets the parameter logic.
        /// </summary>
        /// <typeparam name="TLogic">The type of the logic.</typeparam>
        /// <param name="parameterDescriptor">The parameter descriptor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">parameterDescriptor</exception>
        public TLogic GetParameterLogic<TLogic>(ParameterDescriptor parameterDescriptor) where TLogic : class, IBaseLogic
        {
            if (parameterDescriptor == null)
            {
                throw new ArgumentNullException("parameterDescriptor");
            }

            // Checked before the data object lookup, so a bit-mask parameter gets the bit-mask
            // logic whatever its data object type.
            if (parameterDescriptor is BitMaskParameterDescriptor)
            {
                return mBitMaskParameterLogic as TLogic;
            }

            // Every other parameter is resolved through its data object, so a null DataObject
            // raises ArgumentNullException from the overload above.
            return GetParameterLogic<TLogic>(parameterDescriptor.DataObject);
        }

        #endregion

        private readonly Dictionary<Type, IBaseLogic> mParameterLogics;
        /// <summary>
        /// Shared by all bit-mask parameters and created without a kernel or parameter manager.
        /// </summary>
        private readonly IBaseLogic mBitMaskParameterLogic = new BitMaskParameterLogic();
    }; // class ParameterLogicFactory
}
