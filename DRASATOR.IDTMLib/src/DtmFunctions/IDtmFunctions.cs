using System.Windows.Forms;

namespace DRASATOR.IDTMLib.DtmFunctions
{
    /// <summary>
    /// Interface for DTM functions (extension of CommDTM).
    /// </summary>
    public interface IDtmFunctions
    {
        /// <summary>
        /// Displays a DTM function within an external control.
        /// </summary>
        /// <param name="control">The control to show DTM function in.</param>
        /// <param name="functionId">Unique ID of DTM function.</param>
        /// <param name="dtmFunctionFullQualifiedName">DTM function full qualified type name.</param>
        void ShowDtmFunctionInControl(Control control, int functionId, string dtmFunctionFullQualifiedName);

        /// <summary>
        /// Release the external control that holds registered DTM function.
        /// </summary>
        /// <param name="functionId">Unique ID of DTM function.</param>
        void ReleaseDtmFunctionControl(int functionId);

        /// <summary>
        /// Opens the DTM function.
        /// </summary>
        /// <param name="functionId">Unique ID of DTM function.</param>
        void OpenDtmFunction(int functionId);

        /// <summary>
        /// Closes the DTM function.
        /// </summary>
        /// <param name="functionId">Unique ID of DTM function.</param>
        void CloseDtmFunction(int functionId);
    }

    /// <summary>
    /// Interface for DTM functions (extension of CommDTM).
    /// </summary>
    public interface IDtmFunctions2 : IDtmFunctions
    {
        /// <summary>
        /// Executes a specific DTM function.
        /// </summary>
        /// <param name="functionId">Unique ID of DTM function.</param>
        void ExecuteDtmFunction(int functionId);
    }
}
