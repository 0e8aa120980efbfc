using Ixmetia.DTMKit.FDT;

// IMPORTANT NOTE: This code has been generated during the DTM Generation process 
// and only contain the calling structure to the corresponding OCX controls. 
//
namespace DRASATOR.IFSE
{
  /// <summary>
  /// Has no members; the constructor is its only content.
  /// </summary>
  public class ResourceConfig
  {
    #region Constructor

    public ResourceConfig()
    {
    }

    #endregion Constructor
  }
}
