using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of IStepIDGenerator.
    /// </summary>
    public interface IStepIDGenerator
    {
        /// <summary>
        /// Each call gives an ID for a new step, since step IDs must be unique.
        /// </summary>
        int GetUniqueTestID();
    } //interface IStepIDGenerator
} //namespace DRASATOR.DlStKit.IBaseLib
