/*
 * Three choices for what follows going online: nothing, a download, or an upload.
 */
namespace DRASATOR.BusinessModel
{
  public enum ActionAfterOnline { None, Download, Upload }
}
