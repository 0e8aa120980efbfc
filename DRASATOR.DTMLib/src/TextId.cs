/*
 * Internal text keys with implicit values 0 to 3 in declared order.
 */
namespace DRASATOR.DTMLib
{
    internal enum TextId
    {
        ErrorLogProcessValuesSaveScreenshot,
        ErrorSaveScreenshotText,
        ErrorSaveScreenshotTitle,
        ScreenShotSavedInformation
    }
}
