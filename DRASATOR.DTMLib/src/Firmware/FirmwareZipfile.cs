/*
 * Wraps one existing firmware zip file, the directory its entries are extracted into, and an
 * optional version and compatibility version supplied by the caller. FileZipper answers entry
 * lists and membership checks by reading the archive on each call. GetFiles extracts only the
 * names found in the archive, raising UnzipStarted before extraction and UnzipFinished after it,
 * both with the same array of target paths. Ordering through IComparable parses the version from
 * the zip file name itself, not from the Version property, so lists of these objects sort
 * ascending by the version in the file name.
 */
using System;
using System.Collections;
using System.IO;

using Ixmetia.DTMKit.Trace;
using DRASATOR.BusinessModel.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Util;

namespace DRASATOR.DTMLib.Firmware
{
  /// <summary>
  /// Will be used to represent a firmware zip file.
  /// </summary>
  public class FirmwareZipfile : IFirmwareZipfile, IComparable
  {
    #region Eigenschaften

    private string mUnzipDirectory = "";

    public string UnzipDirectory
    {
      get
      {
        return mUnzipDirectory;
      }
    }

    /// <summary>
    /// Reads the archive again on every access; nothing is cached.
    /// </summary>
    public string[] ListOfAllFiles
    {
      get
      {
        return FileZipper.GetFilenames(mZipfile.FullName, "*.*");
      }
    }

    public string[] GetListOfFiles(string filterExpression)
    {
      return FileZipper.GetFilenames(mZipfile.FullName, filterExpression);
    }

    #endregion Eigenschaften

    #region Common

    private FileInfo mZipfile;
    #endregion Common

    private string mVersion = "";

    /// <summary>
    /// Holt die Version des Zip-Files.
    /// </summary>
    public string Version
    {
      get
      {
        return mVersion;
      }
    }

    /// <summary>
    /// Holt das Zip-File.
    /// </summary>
    public FileInfo Zipfile
    {
      get { return mZipfile; }
    }

    public string CompatibilityVersion { get; private set; }

    /// <summary>
    /// Holt den Namen des Zip-Files.
    /// </summary>
    public string Name
    {
      get { return mZipfile.Name; }
    }

    #region Constructors
    /// <summary>
    /// Throws FileNotFoundException at once when the zip is missing, so every instance refers to a
    /// file that existed when it was built; the unzip directory is not checked.
    /// </summary>
    public FirmwareZipfile(string zipFilename, string unzipDirectory)
    {
      mZipfile = new FileInfo(zipFilename);

      if (!mZipfile.Exists)
      {
        throw new FileNotFoundException
        (
        String.Format("Can't find zip-file '{0}'!", zipFilename));
      }

      mUnzipDirectory = unzipDirectory;
    }

    public FirmwareZipfile(string zipFilename, string unzipDirectory, string version, string compatibilityVersion = "")
      : this(zipFilename, unzipDirectory)
    {
      this.mVersion = version;
      this.CompatibilityVersion = compatibilityVersion;
    }
    #endregion Constructors

    public bool ContainsFile(string filename)
    {
      return FileZipper.ContainsFile(mZipfile.FullName, filename);
    }

    public bool ContainsFiles(string[] filenames)
    {
      return FileZipper.ContainsFiles(mZipfile.FullName, filenames);
    }

    /// <summary>
    /// Builds a new instance over the same zip path, unzip directory and version; going through the
    /// constructor again means it throws if the zip has since been removed.
    /// </summary>
    public FirmwareZipfile Clone()
    {
      return new FirmwareZipfile(Zipfile.FullName, mUnzipDirectory, mVersion);
    }

    /// <summary>
    /// Returns null when the name is empty or not in the archive, because GetFiles then yields no
    /// entries; for example a missing default.xml logs an error and gives null.
    /// </summary>
    public FileInfo GetFile(string filename)
    {
      FileInfo[] files = GetFiles(new string[] { filename });

      if (files.Length == 1)
      {
        return files[0];
      }
      else return null;
    }

    /// <summary>
    /// Null and empty names are skipped silently, and names absent from the archive are logged and
    /// skipped, so the result can be shorter than the request; its order follows the requested
    /// names. Each result points at the file under the unzip directory. If nothing remains, both
    /// events are still raised with an empty array, but FileZipper.Unzip is not called.
    /// </summary>
    public FileInfo[] GetFiles(string[] filenames)
    {
      ArrayList unzipList = new ArrayList();

      // Die Liste der Files erstellen, die wirklich aus dem
      // Zip-File entpackt werden müssen
      foreach (string filename in filenames)
      {
        if (filename != null && filename.Length > 0)
        {
          if (ContainsFile(filename))
          {
            unzipList.Add(filename);
          }
          else
          {
            string dbgMessage = String.Format("File '{0}' doesn't exist in zip-file '{1}'!",
                                              filename, mZipfile.FullName);

            KitLogger.GetErrorLogger().Error(dbgMessage);
          }
        }
      }

      // Liste der Fileinfo-Objekte für alle Files aufbauen
      ArrayList fileInfos = new ArrayList();

      for (int inx = 0; inx < unzipList.Count; inx++)
      {
        string unzipFilename = (string)unzipList[inx];
        if (unzipFilename != null && unzipFilename.Length > 0)
        {
          fileInfos.Add(new FileInfo(Path.Combine(mUnzipDirectory, unzipFilename)));
        }
      }

      FileInfo[] result =
        (FileInfo[])fileInfos.ToArray(typeof(FileInfo));

      // StartedTask-Event auslösen
      if (UnzipStarted != null)
      {
        UnzipStarted(this, result);
      }

      // Entpacken
      if (unzipList.Count > 0)
      {
        String[] unzipFilenames =
          (String[])unzipList.ToArray(typeof(String));

        FileZipper.Unzip(mZipfile.FullName,
                         mUnzipDirectory, unzipFilenames);
      }

      // FinishedTask-Event auslösen
      if (UnzipFinished != null)
      {
        UnzipFinished(this, result);
      }

      return result;
    }

    public FileInfo[] GetAllFiles()
    {
      return GetFiles(this.ListOfAllFiles);
    }

    #region Object Overrides

    public override string ToString()
    {
      return mZipfile.FullName;
    }
    #endregion Object Overrides

    #region IComparable Members

    /// <summary>
    /// Throws InvalidCastException when obj is not a FirmwareZipfile, and any exception is logged
    /// before being rethrown. A null obj sorts after this instance. A name without a valid version
    /// sorts before one with a valid version, and two invalid names count as equal.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
      FirmwareZipfile firstFilez = this;
      String firstVersionString = "";
      String secondVersionString = "";

      try
      {
        if (this == null && obj == null)
        {
          return 0;
        }
        else if (this == null)
        {
          return -1;
        }
        else if (obj == null)
        {
          return 1;
        }
        else if (this == obj)
        {
          return 0;
        }

        // Versionsstrings aus zip-Dateinamen extrahieren

        ZipFileVersionInfo firstFilezVersionInfo = new ZipFileVersionInfo(firstFilez.Zipfile.Name);
        ZipFileVersionInfo secondFilezVersionInfo
          = new ZipFileVersionInfo(((FirmwareZipfile)obj).Zipfile.Name);
        firstVersionString = firstFilezVersionInfo.VersionNumber;
        secondVersionString = secondFilezVersionInfo.VersionNumber;

        // Prüfen, ob die Versionsnummern gültig sind...
        if (!firstFilezVersionInfo.IsValidVersionNumber
            && !secondFilezVersionInfo.IsValidVersionNumber)
        {
          return 0;
        }

        if (!firstFilezVersionInfo.IsValidVersionNumber)
        {
          return -1;
        }

        if (!secondFilezVersionInfo.IsValidVersionNumber)
        {
          return 1;
        }

        // Prüfen, ob die Strings schon gleich sind...
        if (firstVersionString.Equals(secondVersionString))
        {
          return 0;
        }
        else
        {
          // Anzahl Versionsnummernteile vergleichen
          if (firstFilezVersionInfo.PartsCount > secondFilezVersionInfo.PartsCount)
          {
            return 1;
          }
          else if (secondFilezVersionInfo.PartsCount > firstFilezVersionInfo.PartsCount)
          {
            return -1;
          }

          // Part counts decide first, so 1.2.0 sorts after 1.10 because it has three parts. Only
          // with equal counts are the parts compared as integers from left to right, so 1.10 sorts
          // after 1.9. A part too large for Int32 throws OverflowException.
          for (int i = 0; i < firstFilezVersionInfo.VersionNumberParts.Length; i++)
          {
            int partInt1 = Convert.ToInt32(firstFilezVersionInfo.VersionNumberParts[i]);
            int partInt2 = Convert.ToInt32(secondFilezVersionInfo.VersionNumberParts[i]);

            if (partInt1 != partInt2)
            {
              if (partInt1 > partInt2)
              {
                return 1;
              }
              else if (partInt2 > partInt1)
              {
                return -1;
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        KitLogger logger = KitLogger.GetErrorLogger();
        logger.Error(e.Message, e);
        throw;
      }

      // Reached when the strings differ but every part is numerically equal, for example 1.01
      // against 1.1: the versions are equal.
      return 0;
    }

    #endregion

    #region Events
    public event UnzipStartedFinishedDelegate UnzipStarted;

    public event UnzipStartedFinishedDelegate UnzipFinished;
    #endregion Events
  }
}
