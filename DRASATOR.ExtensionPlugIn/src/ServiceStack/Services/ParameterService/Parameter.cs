/*
 * Flat data shape for one DTM parameter, filled by ParameterFactory.CreateParameter and serialized
 * into responses.
 */
namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.ParameterService
{
	public class Parameter
	{
		public string Name { get; set; }

		public string InternalId { get; set; }

		public long SlotAddress { get; set; }

		public string Value { get; set; }
	}
}
