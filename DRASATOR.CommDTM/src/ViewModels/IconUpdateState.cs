/*
 * Defines four update states, from up to date to error.
 */
namespace DRASATOR.CommDTM.ViewModels
{
    public enum IconUpdateState
    {
        /// <summary>
        /// This member has value zero, so it is the enum's default.
        /// </summary>
        UpToDate,
        NeedsUpdate,
        Updating,
        Error
    }
}
