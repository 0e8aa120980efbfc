/*
 * Finds the MSI packages in the process's current working directory and logs an error when there
 * are none. It also turns a numeric culture id into the first word of that culture's native name,
 * which serves as a language key.
 */
using System;
using System.IO;
using DTMSetup.InformationLogger;
using System.Globalization;

namespace DTMSetup.DirectoryFile
{
    public class DirectoryFileInfo
    {
        public FileInfo[] MSIFileInfos()
        {
            return GetAvailableFiles("*.msi");
        }

        private static FileInfo[] GetAvailableFiles(string fileType)
        {
            DirectoryInfo directory = new DirectoryInfo(Environment.CurrentDirectory);
            FileInfo[] fileInfos = directory.GetFiles(fileType);
            if (fileInfos.Length == 0) {
                LoggerHandler.Error(
                    string.Format("No '{0}' file in current directory found!", fileType));
            }
            return fileInfos;
        }

        public static string CultureInfoNativeName(int culture)
        {
            // For 1031, NativeName is "Deutsch (Deutschland)", so "Deutsch" is returned; an
            // unknown id makes this constructor throw.
            CultureInfo cultureInfo = new CultureInfo(culture);
            string[] helpLanguages = cultureInfo.NativeName.Split(' ');
            return helpLanguages[0];
        }
    }
}
