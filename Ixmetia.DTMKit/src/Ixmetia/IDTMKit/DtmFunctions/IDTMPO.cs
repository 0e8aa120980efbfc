namespace Ixmetia.IDTMKit.DtmFunctions
{
    using Jigfdt.Fdt100;

    /// <summary>
    /// Interface to get internal DTM information. 
    /// </summary>
    public interface IDtmPo
    {
        /// <summary>
        /// Gets the function Id which was supplied by the InvokeIDtmFunction(string) call.
        /// </summary>
        int FunctionId { get;  }

        /// <summary>
        /// Gets the flag 'PrepareToRelease'.
        /// </summary> 
        [System.Obsolete("Property is obsolete and is not used")]
        bool PrepareToReleaseExecuted { get;  }

        /// <summary>
        /// Closes the DTM Function.
        /// </summary>
        bool CloseDtmFunction();
    }
}
