/*
 * Thin wrappers over System.IO that check, open, list, empty and create files. Opening and
 * emptying check first that the file exists and throw FileNotFoundException with the path in the
 * message.
 */
using System;
using System.IO;
using System.Linq;

namespace Ixmetia.Localization.Helpers
{
    public static class FileHelper
    {
        public static Stream GetStream(string pathToFile, FileAccess fileAccess = FileAccess.Read)
        {
            if (!FileExists(pathToFile))
            {
                throw new FileNotFoundException(string.Format("The file {0} does not exist.", pathToFile));
            }
            // FileMode.Open never creates the file; the caller owns the returned stream and must
            // dispose it.
            return new FileStream(pathToFile, FileMode.Open, fileAccess);
        }

        public static bool FileExists(string pathToFile)
        {
            return File.Exists(pathToFile);
        }

        public static bool DirectoryExists(string pathToDirectory)
        {
            return Directory.Exists(pathToDirectory);
        }

        public static string[] GetFilesOfFolder(string pathToDirectory, string searchPattern = "")
        {
            var dirInfo = new DirectoryInfo(pathToDirectory);
            FileInfo[] fileInfos;
            // An empty pattern lists every file of the folder through the overload that takes no
            // pattern.
            if (searchPattern.Equals(string.Empty))
            {
                //for some reason pattern.empty does not work properly, we have to null the pattern
                fileInfos = dirInfo.GetFiles();
            }
            else
            {
                fileInfos = dirInfo.GetFiles(searchPattern);
            }
            
            // Returns full paths, not bare file names.
            return fileInfos.Select(file => file.FullName).ToArray();
        }

        public static void RemoveContentOfFile(string pathToFile)
        {
            if (!FileExists(pathToFile))
            {
                throw new FileNotFoundException(string.Format("The file {0} does not exist.", pathToFile));
            }
            // Truncates the file to zero length but keeps it in place.
            File.WriteAllText(pathToFile, String.Empty);
        }

        public static void CreateFile(string pathToFile)
        {
            // Close releases the handle that File.Create opens, so the new empty file can be
            // opened again at once.
            File.Create(pathToFile).Close();
        }
    }
}
