/*
 * Turns device-description parameters into TrackingParameter records whose names, units and enum
 * labels are taken in English. GetAllParameters resolves an upload command's parameters through
 * the Manager, drops those marked ExcludeUpDownload and reads current values from the data set.
 * GetModifiedTrackingParameters pairs each download parameter with every same-ID parameter of the
 * parent data set. It reads the old value and unit from the parent and the new ones from the
 * current data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.ProtocolContract;
using Manager = Ixmetia.DTMKit.DeviceDescription.Manager;
using FactorValueParameter = DRASATOR.DTMLib.Parameter.FactorValueParameter;

namespace DRASATOR.DTMLib.Tracking
{
	public class TrackingParameterFactory
	{
		readonly Manager mManager;
		readonly ParameterDataSet mDataSet;

		public TrackingParameterFactory( Manager manager, ParameterDataSet dataSet )
		{
			mManager = manager;
			mDataSet = dataSet;
		}
		
		public IList<IDTMLib.Tracking.TrackingParameter> GetAllParameters( Command highLevelUploadCommand )
		{
			// Lookup is by sub-device index and internal id. The query runs only at ToList, so
			// values are read once, at call time.
			var parameters = highLevelUploadCommand.UploadParameters
				.Select( highLevelParameter => mManager.GetParameter( highLevelParameter.SubDeviceIndex, highLevelParameter.InternalId ) );

			var trackingParameters = parameters
				.Where( p => !p.ExcludeUpDownload )
				.Select( CreateTrackingParameter )
				.ToList();

			return trackingParameters;
		}

		IDTMLib.Tracking.TrackingParameter CreateTrackingParameter( Ixmetia.DTMKit.DeviceDescription.Parameter parameter )
		{
			// Only current values are set here. The Old* fields stay null, and
			// ParameterChangedEvent then omits them.
			ParameterValue paramValue = mDataSet.Read( parameter );

			var factorValueParameter = parameter as FactorValueParameter;
			return new IDTMLib.Tracking.TrackingParameter
			{
				MenuId = parameter.ID,
				Unit = factorValueParameter != null ? GetCultureInvariantText( factorValueParameter.GetUnit( mDataSet ).Text ) : string.Empty,
				Value = paramValue.Value.ToString(),
				DisplayValue = GetInvariantDisplayValue( paramValue ),
				DisplayName = GetCultureInvariantText( parameter.Label.Text ),
			};
		}

		string GetInvariantDisplayValue(ParameterValue parameterValue)
		{
			// A numeric parameter with an enumeration has its value converted to long and used to
			// index Enum. For example, value 2 gives the English text of Enum[2]. Every other
			// parameter is formatted by its own Convert against its data set.
			if( parameterValue.ParameterRef.Enum != null && parameterValue.ParameterRef is ParameterNumber )
			{
				return GetCultureInvariantText( parameterValue.ParameterRef.Enum[ Convert.ToInt64( parameterValue.Value ) ].Text );
			}
			return parameterValue.ParameterRef.Convert( parameterValue.Value, parameterValue.DataSetRef );
		}

		IDTMLib.Tracking.TrackingParameter CreateModifiedTrackingParameter( Ixmetia.DTMKit.DeviceDescription.Parameter oldParameter,
			Ixmetia.DTMKit.DeviceDescription.Parameter newParameter )
		{
			// Called only after GetModifiedTrackingParameters has checked that Parent is not null.
			// Old value and old unit both come from the parent data set.
			ParameterValue oldParamValue = mDataSet.Parent.Read( oldParameter );
			var oldFactorValueParameter = oldParameter as FactorValueParameter;

			ParameterValue paramValue = mDataSet.Read( newParameter );
			var factorValueParameter = newParameter as FactorValueParameter;
			return new IDTMLib.Tracking.TrackingParameter
			{
				MenuId = newParameter.ID,
				DisplayName = GetCultureInvariantText( newParameter.Label.Text ),
				Value = paramValue.Value.ToString(),
				OldValue = oldParamValue.Value.ToString(),
				DisplayValue = GetInvariantDisplayValue( paramValue ),
				OldDisplayValue = GetInvariantDisplayValue( oldParamValue ),

				Unit = factorValueParameter != null ? GetCultureInvariantText( factorValueParameter.GetUnit( mDataSet ).Text ) : string.Empty,
				OldUnit = oldFactorValueParameter != null ? GetCultureInvariantText( oldFactorValueParameter.GetUnit( mDataSet.Parent ).Text ) : string.Empty
			};
		}

		/// <summary>
		/// This methods creates a list with TrackingParameter objects out of a list with parameters of the device. Only parameters
		/// that also exist in the parent data set are taken. Within the TrackingParameter objects 
		/// is always information about the current value of the parameter and the value of the parameter before it was changed
		/// (if the parameter was not changed than this two values are the same).
		/// </summary>
		/// <param name="validDownloadParameters">list with parameters of the device</param>
		/// <returns>list with TrackingParameter objects</returns>
		public IList<IDTMLib.Tracking.TrackingParameter> GetModifiedTrackingParameters( System.Collections.ArrayList validDownloadParameters )
		{
			IList<IDTMLib.Tracking.TrackingParameter> modifiedParametersList = new List<IDTMLib.Tracking.TrackingParameter>( );

			// Null input returns an empty list instead of throwing.
			if( validDownloadParameters == null ) {
				return modifiedParametersList;
			}

			// Each ArrayList element is cast to Parameter, so a foreign element throws
			// InvalidCastException. Download parameters with no ID in the parent are skipped, and
			// each matching parent entry adds one record. For example, download [A, B] against
			// parent [A, C] gives one record, for A.
			foreach( Ixmetia.DTMKit.DeviceDescription.Parameter newParameter in validDownloadParameters ) {
				if( mDataSet.Parent != null && mDataSet.Parent.ParameterList != null ) {
					foreach( Ixmetia.DTMKit.DeviceDescription.Parameter oldParameter in mDataSet.Parent.ParameterList ) {
						if( newParameter.ID == oldParameter.ID ) {
							modifiedParametersList.Add( CreateModifiedTrackingParameter( oldParameter, newParameter ) );
						}
					}
				}
			}

			return modifiedParametersList;
		}

		private static string GetCultureInvariantText( Ixmetia.Common.Localization.String localizedString )
		{
			// Always takes the "en" entry, whatever the current culture, so telemetry text does
			// not depend on the UI language.
			return localizedString.Values["en"];
		}
	}
}
