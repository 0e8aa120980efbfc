/*
 * Reads fields from ';'-separated service-protocol request data, where the first field is a
 * parameter's internal id and the second is its value. It classifies requests by comparing that id
 * with register numbers. The data must have at least two fields; otherwise both extractors return
 * an empty string.
 */
using System;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.LevelControlLib.Communication
{
  public class ServiceProtocolRequestHelper
  {
    private const int PARAMETER_INTERNALID_INDEX = 0;
    private const int PARAMETER_VALUE_INDEX = 1;

    #region DataSet Functions

    public static string ExtractInternalIdFromRequestData(string requestData) {
      return GetRequestDataFrom(PARAMETER_INTERNALID_INDEX, requestData);
    }

    /// <summary>
    /// Example: "7;42" gives "7" at index 0 and "42" at index 1, while "7" alone has one field and
    /// gives "" at both indexes.
    /// </summary>
    private static string GetRequestDataFrom(int index, string requestData) {
      string result = "";
      if ((requestData != null) && (requestData.Length > 0)) {
        string[] data = requestData.Split(';');

        if ((data != null) && (data.Length > 1)) {
          result = data[index];
        }
      }
      return result;
    }

    public static string ExtractValueFromRequestData(string requestData) {
      return GetRequestDataFrom(PARAMETER_VALUE_INDEX, requestData);
    }

    #endregion DataSet Functions

    /// <summary>
    /// Convert.ToInt32 throws FormatException when the first field is not a decimal number;
    /// an empty first field gives false.
    /// </summary>
    public static bool IsFWVersionRequest(ProtocolRequestFrame protocolRequestFrame) {
      string internalId = ServiceProtocolRequestHelper.ExtractInternalIdFromRequestData(protocolRequestFrame.Data);
      if (protocolRequestFrame.Data != null && protocolRequestFrame.Data.Length > 0 && internalId.Length > 0 && Convert.ToInt32(internalId) == (int)Registers.FirmwareVersion) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Follows the same parsing rules as IsFWVersionRequest: a non-numeric id throws
    /// FormatException, and data with fewer than two fields gives false.
    /// </summary>
    public static bool IsParameterSetRequest(ProtocolRequestFrame protocolRequestFrame) {
      string internalId = ServiceProtocolRequestHelper.ExtractInternalIdFromRequestData(protocolRequestFrame.Data);
      if (protocolRequestFrame.Data != null && protocolRequestFrame.Data.Length > 0 && internalId.Length > 0 && Convert.ToInt32(internalId) == (int)Registers.ParameterSet) {
        return true;
      }

      return false;
    }
  }
}
