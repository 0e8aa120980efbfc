using System.Threading.Tasks;

namespace DRASATOR.DTMLib.Tracking
{
  /// <summary>
  /// Supplies the current location asynchronously for tracking.
  /// </summary>
  public interface IGeolocationProvider
  {
    Task<Geolocation> GetLocationAsync();
  }
}
