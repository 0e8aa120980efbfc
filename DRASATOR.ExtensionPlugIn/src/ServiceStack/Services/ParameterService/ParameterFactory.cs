/*
 * Turns the current device DTM's parameters into Parameter objects, either all of them or only
 * those whose ids were passed to the constructor. ParameterList picks the path by whether that id
 * array is non-empty, and both paths read AllDtmParameters, which queries
 * WebServiceManager.DeviceDTM again on every access. With no device loaded the result is an empty
 * array, not null.
 */
using System.Collections;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.ExtensionPlugIn.ServiceStack.Services.ParameterService
{
	public class ParameterFactory
	{
		readonly int[] mParameterIds;

		public Parameter[] ParameterList()
		{
			return ExtractDtmParameters();
		}

		public ParameterFactory()
		{}

		public ParameterFactory(int[] parameterIds)
		{
			mParameterIds = parameterIds;
		}

		private Parameter[] ExtractDtmParameters()
		{

			var responseParameterList = new ArrayList();
			if (mParameterIds != null && mParameterIds.Length > 0) {
				ExtractOnlySpecifiedParameters (responseParameterList);
			} else {
				ExtractAllDtmParameters (responseParameterList);
			}

			return (Parameter[])responseParameterList.ToArray(typeof(Parameter));
		}

		void ExtractOnlySpecifiedParameters (ArrayList responseParameterList)
		{
			if (AllDtmParameters == null) {
				return;
			}
			// Output keeps the order of the requested ids; an id with no match is skipped, and a
			// repeated id yields a repeated entry.
			foreach (var parameter in mParameterIds) {
				foreach (var dtmParameter in AllDtmParameters) {
					// Requested ids are matched against IParameter.InternalId, which
					// CreateParameter stores as SlotAddress, not as Parameter.InternalId.
					if (parameter == dtmParameter.InternalId) {
						responseParameterList.Add (CreateParameter (dtmParameter));
						break;
					}
				}
			}
		}

		static void ExtractAllDtmParameters (ArrayList responseParameterList)
		{
			if (AllDtmParameters == null) {
				return;
			}
			foreach (var dtmParameter in AllDtmParameters) {
				responseParameterList.Add (CreateParameter (dtmParameter));
			}
		}

		static IParameter[] AllDtmParameters
        {
            get
            {
            	var device = WebServiceManager.DeviceDTM;

				return device == null ? null : device.Parameters.GetParameters();
            }
        }

		private static Parameter CreateParameter (IParameter iparam)
        {
            return new Parameter
            {
                Name = iparam.Name,
                InternalId = iparam.Id,
                SlotAddress = iparam.InternalId,
                Value = iparam.ProjectValue
            };
        }
	}
}
