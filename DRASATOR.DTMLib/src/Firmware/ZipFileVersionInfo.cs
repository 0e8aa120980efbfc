/*
 * Parses a version number out of a zip file name and splits it into dot-separated parts for
 * FirmwareZipfile ordering and FirmwareZipfileManager filtering.
 */
using System;
using System.Text.RegularExpressions;

namespace DRASATOR.DTMLib.Firmware
{
  /// <summary>
  /// Enthält Informationen über die Versionsnummer einer Zip-Datei
  /// </summary>
  public class ZipFileVersionInfo
  {
    #region Attributes
    /// <summary>
    /// Matches word characters, a hyphen, dot-separated digits and a lower-case .zip ending.
    /// LC-2.10.3.zip gives 2.10.3, while LC-2.ZIP, LC-2.zip.bak and A-B-1.zip fail; the last fails
    /// because no hyphen is allowed before the version.
    /// </summary>
    const string regexPattern
        = @"\A\w+-(?<WohleVersionNumber>\d{1,}(\.\d{1,})*)?\.zip$";

    /// <summary>
    /// Holt die Versionsnummer.
    /// </summary>
    private string mVersionNumber;
    
    /// <summary>
    /// Holt, ob die Versionsnummer gültig ist.
    /// </summary>
    private bool mIsValidVersionNumber = false;

    #endregion Attributes

    #region Contructors

    public ZipFileVersionInfo(string zipFilename)
    {
      Regex regEx = new Regex(regexPattern);

      Match m = regEx.Match(zipFilename.Trim());

      if (m.Success)
      {
        try
        {
          mVersionNumber = m.Groups["WohleVersionNumber"].Value;

          mIsValidVersionNumber = true;
        }
        catch (Exception)
        {
          mIsValidVersionNumber = false;
        }
      }
      else
      {
        mIsValidVersionNumber = false;
      }
    }

    #endregion Contructors

    #region Properties

    public string VersionNumber
    {
      get
      {
        return mVersionNumber;
      }
    }

    public bool IsValidVersionNumber
    {
      get
      {
        return mIsValidVersionNumber;
      }
    }

    public string[] VersionNumberParts
    {
      get
      {
        // The parts stay strings; callers convert them, as CompareTo does with Convert.ToInt32.
        return mVersionNumber.Split('.');
      }
    }

    public int PartsCount
    {
      get
      {
        return VersionNumberParts.Length;
      }
    }

    #endregion Properties
  }
}
