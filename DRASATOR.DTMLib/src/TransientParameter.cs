/*
 * Pairs a Parameter with minimum, maximum, unit and dependency reference data, all held in public
 * mutable fields.
 */
using Ixmetia.DTMKit.DeviceDescription; namespace DRASATOR.DTMLib.Loader { using Parameter = Ixmetia.DTMKit.DeviceDescription.Parameter;
    public class TransientParameter {
        public Parameter Param;
        public bool HasMinimumRef , HasMaximumRef , HasUnitRef ;
        /// <summary>
        /// The reference IDs start as "0" until assigned.
        /// </summary>
        public string MiniumumRefID = "0" , MaximumRefID = "0" , UnitRefID = "0" , RefOnDependencyParameter = "";
    }
}
