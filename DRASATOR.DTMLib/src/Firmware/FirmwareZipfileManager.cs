/*
 * Scans one firmware directory in the constructor and keeps the zip files that pass three filters.
 * The name prefix before the first hyphen must match, the name must carry a valid version, and for
 * the default device family the reel status must match. For each kept file the compatibility
 * version is read from a DeviceConfig.xml extracted into the unzip directory. The list is then
 * sorted ascending by version, so the last entry counts as the latest. Lookups by version or
 * compatibility version, the version list and the latest entry all read this list, which does not
 * pick up files added later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using DRASATOR.BusinessModel.Firmware;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Util;

namespace DRASATOR.DTMLib.Firmware
{
  /// <summary>
  /// Verwaltet alle FirmwareZipfile-Objekte, die für ein bestimmtes Geraete-
  /// Firmwareversion angelegt werden sollen.
  /// </summary>
  public class FirmwareZipfileManager : IFirmwareZipfileManager
  {
    /// <summary>
    /// Excluded from the normal list by IsValidZipfilePrefix and only returned through
    /// GetReelZeroZipfile.
    /// </summary>
    public const string ReelZeroZipfileName = "xxx-0.0.0.zip";
    
    #region Attributes

    private List<FirmwareZipfile> mZipfiles = new List<FirmwareZipfile>();

    private string mFirmwareDirectory = "";
    private string mUnzipDirectory = "";
    private DeviceFamily mDeviceFamily = DeviceFamily.LevelControl;
    private string mZipfilePrefix = "";
    private bool mIsPumpDriveReel;

    #endregion Attributes

    #region Contructors

    /// <summary>
    /// Uses LevelControl as the family and no reel firmware.
    /// </summary>
    public FirmwareZipfileManager(string firmwareDirectory, string unzipDirectory, string zipfilePrefix)
      : this(firmwareDirectory, unzipDirectory, DRASATOR.DTMLib.DeviceTypes.DeviceFamily.LevelControl, false, zipfilePrefix)
    {
    }
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="firmwareDirectory">
    /// Das Verzeichnis in dem sich die Firmware-Zip-Files befinden.</param>
    /// <param name="unzipDirectory">Verzeichnis in das die Zip-Files entpackt werden sollen.</param>
    public FirmwareZipfileManager(string firmwareDirectory, string unzipDirectory, DRASATOR.DTMLib.DeviceTypes.DeviceFamily deviceFamily, bool isPumpDriveReel, string zipfilePrefix)
    {
      mFirmwareDirectory = firmwareDirectory;
      mUnzipDirectory = unzipDirectory;
      mIsPumpDriveReel = isPumpDriveReel;
      
      mDeviceFamily = deviceFamily;
      mZipfilePrefix = zipfilePrefix;

      BuildZipfileList();
    }

    #endregion Contructors

    #region Hilfsmethoden
    /// <summary>
    /// Throws when the directory is missing, when a prefix is set and a zip name has no hyphen
    /// after its first character, or when two kept files carry the same version string. The
    /// duplicate check only sees files already added, so a file skipped by the family rule does not
    /// clash with a later one. The check compares strings, so 1.01 and 1.1 count as different
    /// versions.
    /// </summary>
    private void BuildZipfileList()
    {
      DirectoryInfo firmwareDir = new DirectoryInfo(mFirmwareDirectory);

      if (!firmwareDir.Exists)
      {
        throw new DirectoryNotFoundException(string.Format("Firmware Directory '{0}' doesn't exist!", mFirmwareDirectory));
      }

      mZipfiles.Clear();

      FileInfo[] zipFiles = firmwareDir.GetFiles("*.zip");

      foreach (FileInfo file in zipFiles)
      {
        string currZipfileFullname = file.FullName;

        // Prüfen ob FileNamenPräfix-Bedingung gegeben ist
        if (IsValidZipfilePrefix(file.Name, mZipfilePrefix))
        {
          ZipFileVersionInfo tmpFileVersionInfo = new ZipFileVersionInfo(file.Name);

          // Nur gültige Versionsnummer-Pattern werden berücksichtigt
          if (tmpFileVersionInfo.IsValidVersionNumber)
          {
            // Check if there are more than one zipfile with the same version
            string currVersion = tmpFileVersionInfo.VersionNumber;
            if (this.IsVersionAvailable(currVersion))
            {
              throw new Exception("There is more than one zipfile with the same version.");
            }

            // Check if firmwarezipfile belongs to this device family
            if (CheckAddFirmwareZipFileToList(mDeviceFamily, mIsPumpDriveReel, currVersion))
            {
              // Get compatibilitiy version from DeviceConfig.xml
              string compatibilityVersion = GetCompatibilityVersion(currZipfileFullname);
             
              FirmwareZipfile fwZipfile = new FirmwareZipfile(currZipfileFullname, mUnzipDirectory, currVersion, compatibilityVersion);
              mZipfiles.Add(fwZipfile);
            }
          }
        }
      }

      // Sorting uses FirmwareZipfile's IComparable, which orders by the version in the file name.
      mZipfiles.Sort();
    }

    /// <summary>
    /// Each zip that has the file extracts it to the same path in the unzip directory before it is
    /// read, so the copy there belongs to whichever zip was handled last. Zips without it get an
    /// empty compatibility version.
    /// </summary>
    private string GetCompatibilityVersion(string zipFullFilename)
    {
      string deviceConfigName = "DeviceConfig.xml";
      if (FileZipper.ContainsFile(zipFullFilename, deviceConfigName))
      {
        FileZipper.Unzip(zipFullFilename, mUnzipDirectory, new string[] { deviceConfigName });

        string filePath = System.IO.Path.Combine(mUnzipDirectory, deviceConfigName);

        return DeviceConfigLoader.ReadCompatibilityVersion(filePath);
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Return FirmwareZipfile for the file ReelZeroZipfileName in the firmware directory.
    /// </summary>
    /// <returns>the FirmwareZipfile, or null if the file is not available</returns>
    public FirmwareZipfile GetReelZeroZipfile()
    {
       // The version is taken from the file name without checking its validity, and no prefix or
       // family filter applies.
       FirmwareZipfile myfw = null;
      DirectoryInfo firmwareDir = new DirectoryInfo(mFirmwareDirectory);

      if (!firmwareDir.Exists)
      {
        throw new DirectoryNotFoundException(string.Format("Firmware Directory '{0}' doesn't exist!", mFirmwareDirectory));
      }


      FileInfo[] txtFiles = firmwareDir.GetFiles(ReelZeroZipfileName);
      if (txtFiles != null && txtFiles.Length > 0 && txtFiles[0] != null)
      {
        FileInfo file = txtFiles[0];
        string currZipfileFullname = file.FullName;
        
        ZipFileVersionInfo tmpFileVersionInfo = new ZipFileVersionInfo(file.Name);
        string currVersion = tmpFileVersionInfo.VersionNumber;
        myfw = new FirmwareZipfile(currZipfileFullname, mUnzipDirectory, currVersion);
        
      }

      return myfw;
    }

    /// <summary>
    /// The prefix is the text before the first hyphen, compared case-insensitively: with prefix lc,
    /// the file LC-2.1.zip passes and PD-2.1.zip does not. An empty prefix accepts every name
    /// except the reel zero file.
    /// </summary>
    private static bool IsValidZipfilePrefix(string zipfileName, string zipfilePrefix)
    {
      bool isValid = false;
      
      if (zipfileName == ReelZeroZipfileName)
      {
        // skip ReelZeroZipfileName.
      }
      else if (string.IsNullOrEmpty(zipfilePrefix))
      {
        isValid = true;
      }
      else
      {
        int splitIndex = zipfileName.IndexOf('-');
        if (splitIndex > 0)
        {
          string currZipfilePrefix = zipfileName.Substring(0, splitIndex);
          if (string.Compare(zipfilePrefix,currZipfilePrefix, true) == 0)
          {
            isValid = true;
          }
        }
        else
        { 
          throw new Exception(string.Format("Format of the zipfile '{0}' is not valid!", zipfileName));
        }
      }

      return isValid;
    }

    /// <summary>
    /// Any family other than the default enum value keeps every file. For the default family a file
    /// is kept only when its reel status matches the flag: with the flag set, 1.4 is kept and 2.0
    /// is skipped; without it, the reverse.
    /// </summary>
    private bool CheckAddFirmwareZipFileToList(DeviceFamily deviceFamily, bool isPumpDriveReel, string version)
    {
      // Alle Familien außer der Standardfamilie: immer hinzufügen
      if (deviceFamily != default(DeviceFamily))
      {
        return true;
      }
      else if (isPumpDriveReel & IsReelFirmwareZipFile(version))
      {
        return true;
      }
      else if (!isPumpDriveReel & !IsReelFirmwareZipFile(version))
      {
        return true;
      }

      return false;
    }

    #endregion Hilfsmethoden

    #region IFirmwareVersionManager Members

    public bool IsVersionAvailable(string version)
    {
      if (string.IsNullOrEmpty(version))
      {
        return false;
      }

      return mZipfiles.Any(fwZipfile => fwZipfile.Version == version);
    }

    string IFirmwareZipfileManager.GetLatestFirmwareVersion()
    {
      return LatestFirmwareZipfile != null ? LatestFirmwareZipfile.Version : "";
    }

    IEnumerable<string> IFirmwareZipfileManager.GetAvailableFirmwareVersions()
    {
      return FirmwareVersions;
    }

    IFirmwareZipfile IFirmwareZipfileManager.GetFirmwareZipfile(string firmwareVersion)
    {
      return GetFirmwareZipfile(firmwareVersion);
    }

    /// <summary>
    /// Picks the highest sorted zip with this compatibility version, then extracts default.xml, or
    /// Default.xml when the first is not in the archive, and returns the extracted path. A missing
    /// first name is logged as an error by GetFile. An empty compatibility version matches zips
    /// that had no DeviceConfig.xml.
    /// </summary>
    public string GetDeviceDescriptionFilePathByCompatibilityVersion(string compatibilityVersion)
    {
      FirmwareZipfile zipfile = GetFirmwareZipfileByCompatibilityVersion(compatibilityVersion);

      if (zipfile != null)
      {
        FileInfo descriptionFile = zipfile.GetFile("default.xml");
        if (descriptionFile != null)
        {
          return descriptionFile.FullName;
        }

        descriptionFile = zipfile.GetFile("Default.xml");
        if (descriptionFile != null)
        {
          return descriptionFile.FullName;
        }
      }

      return null;
    }

    public FirmwareZipfile GetFirmwareZipfileByCompatibilityVersion(string compatibilityVersion)
    {
      // Walking backwards over the ascending list returns the newest match first.
      for (int i = mZipfiles.Count - 1; i >= 0; i--)
      {
        FirmwareZipfile currZipfile = mZipfiles[i];

        if (currZipfile.CompatibilityVersion == compatibilityVersion)
        {
          return currZipfile;
        }
      }

      return null;
    }

    bool IFirmwareZipfileManager.IsFirmwareVersionAvailable(string firmwareVersion)
    {
      return IsVersionAvailable(firmwareVersion);
    }


    #endregion IFirmwareVersionManager Members

    #region public report firmware version etc.

    /// <summary>
    /// Exact string match, so 1.1 does not find a file named with 1.01; null or empty gives null.
    /// </summary>
    public FirmwareZipfile GetFirmwareZipfile(string version)
    {
      if (IsVersionAvailable(version))
      {
        return mZipfiles.Find(delegate(FirmwareZipfile firmwareZipfile)
        {
          return firmwareZipfile.Version == version;
        }
        );
      }
      else
      {
        return null;
      }
    }

    public FirmwareZipfile[] ListOfZipfiles
    {
      get
      {
        // ToArray hands out a copy, so callers cannot change the manager's list, though the
        // FirmwareZipfile objects are shared.
        return mZipfiles.ToArray();
      }
    }

    /// <summary>
    /// Only versions beginning with 1 and a dot count, so 1.4 is a reel version and 10.2 is not.
    /// </summary>
    private bool IsReelFirmwareZipFile(string version)
    {
      if (version.StartsWith("1."))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The last element of the sorted list; throws when no zip file passed the filters.
    /// </summary>
    public FirmwareZipfile LatestFirmwareZipfile
    {
      get
      {
        FirmwareZipfile latest = null;
        FirmwareZipfile[] fwArr = ListOfZipfiles;

        if (fwArr != null && fwArr.Length > 0)
        {
          latest = fwArr[fwArr.Length - 1];
        }

        if (latest == null)
        {
          throw new Exception("No valid firmware zipfile available!");
        }

        return latest;
      }
    }

    /// <summary>
    /// Versions in ascending sort order, or an empty array when the list is empty.
    /// </summary>
    public string[] FirmwareVersions
    {
      get
      {
        FirmwareZipfile[] zipfileList = this.ListOfZipfiles;

        if (zipfileList.Length == 0)
        {
          return new string[] { };
        }

        string[] versions = new string[zipfileList.Length];

        for (int i = 0; i < zipfileList.Length; i++)
        {
          versions[i] = zipfileList[i].Version;
        }

        return versions;
      }
    }

    #endregion public report firmware version etc.
  }
}
