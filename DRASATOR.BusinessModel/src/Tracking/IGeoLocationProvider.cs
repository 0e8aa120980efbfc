/*
 * Contract for asynchronously getting the current geolocation as a Geolocation value.
 */
using System.Threading.Tasks;

namespace DRASATOR.BusinessModel.Tracking
{
  public interface IGeolocationProvider
  {
    Task<Geolocation> GetLocationAsync();
  }
}
