using System.Collections;           
using System.Collections.Specialized;       

// Toolkit Unit
using Ixmetia.DTMKit.DeviceDescription;  

using log4net;     

namespace DRASATOR.DTMLib.Loader
{
    /// <summary>
    /// Basic class for all parameter loader objects. 
    /// 
    /// The parameter loader creates a whole parameter structure by one
    /// parameter description format.
    /// </summary>
    public abstract class ParamLoader
    {
        /// <summary>
        /// Holds Parameter value
        /// </summary>
        protected ParameterValue mParameterValue;

        // Unit Information
        protected Enumeration mUnitEnum = new Enumeration();
        /// <summary>
        /// Holds the unit information that derived loaders can pass on to linked parameters in
        /// SetUnitInfosForReel.
        /// </summary>
        protected StringDictionary mUnits = new StringDictionary();

        ///////////////////////////////////////////////////////////////////////
        // Transient Parameter Information
        //

        // Transient parameters
        /// <summary>
        /// Stores temporary Transient parameters
        /// </summary>
        protected ArrayList     mTransientParameters = new ArrayList();
        
        // Pure mapping arrays
        /// <summary>
        /// Stores Mapping parameters
        /// </summary>
        protected Hashtable     mMappingParameters = new Hashtable();

        ///////////////////////////////////////////////////////////////////////
        // Methods
        // 

        /// <summary>
        /// Links the transient parameters to their unit, minimum and maximum reference parameters.
        /// </summary>
        /// <param name="paramManager"> The <see cref="Manager"/> Collection </param>
        protected bool Build(Manager paramManager)
        {
            foreach (TransientParameter trans in mTransientParameters)
            {
                // The cast throws InvalidCastException if a transient parameter wraps anything
                // other than a ParameterNumber, so only numeric parameters may be added to
                // mTransientParameters.
                ParameterNumber pParam = (ParameterNumber)trans.Param;
                
                // Unit Ref
                if (trans.HasUnitRef)
                {
                    // Hashtable returns null for a missing ID, and "as" yields null for a
                    // non-numeric entry; either way the unit link is silently skipped.
                    ParameterNumber pUnitRef = mMappingParameters[trans.UnitRefID] as ParameterNumber;
                    if (pUnitRef != null)
                    {
                        // The link is set in both directions: the parameter knows its unit source,
                        // and the unit parameter keeps a list of the parameters that depend on it.
                        pParam.UnitParam = pUnitRef;
                        pUnitRef.AddUnitParam(pParam);

                        // set unit to reel and reeldta in back
                        SetUnitInfosForReel(pParam, pUnitRef);
                    }
                }

                // Minimum Ref
                if (trans.HasMinimumRef)
                {
                    // A minimum reference that is missing or not a ParameterNumber is skipped,
                    // leaving MinimumParam unchanged.
                    ParameterNumber pMinRef = mMappingParameters[trans.MiniumumRefID] as ParameterNumber;
                    if (pMinRef != null)
                    {
                        pParam.MinimumParam = pMinRef;
                        pMinRef.AddMinimumParam(pParam);
                    }
                }

                // Maximum Ref
                if (trans.HasMaximumRef)
                {
                    ParameterNumber pMaxRef = mMappingParameters[trans.MaximumRefID] as ParameterNumber;
                    if (pMaxRef != null)
                    {
                        // Like the unit link, the maximum link is stored on both sides, so a
                        // parameter listed twice here would presumably be added twice to the
                        // reference's list.
                        pParam.MaximumParam = pMaxRef;
                        pMaxRef.AddMaximumParam(pParam);
                    }
                }
            }

            // Unresolved references never make this fail; the result is true even when no link was
            // made.
            return true;
        }

        /// <summary>
        /// We need this virtual mathod because there are some differences between crane and another device types.
        /// When Unit global  file is cre found and all units have been cloned from files 
        /// we need set some parameter's Unit and/or  UnitRef properties
        /// RM 20 don't have the global unit file, and it don't have the processed data.
        /// but they need correct unit definition. Therefore there is generic derivate loader
        /// to sprcify the crane having unit fiile and and non-crane without unit file.
        /// </summary>
        /// <param name="parameter">Contain the parameter</param>
        /// <param name="pUnitRef"> Contain the parameter reference</param>
        virtual protected void SetUnitInfosForReel( ParameterNumber parameter, ParameterNumber pUnitRef )
        {

        }
    }
}
