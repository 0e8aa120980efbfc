/*
 * Reads localization data from one file or stream, from several of them, or from the matching
 * files of a folder. Every single read parses, validates and deserializes one document, and
 * multi-source reads merge the results in order into one LocalizationData.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Ixmetia.Localization.Data;
using Ixmetia.Localization.Helpers;

namespace Ixmetia.Localization.Reader
{
    /// <summary>
    /// Reads localization files: the DataContract XML of <see cref="LocalizationData"/>, checked
    /// against the embedded schema before it is read.
    /// </summary>
    public class XmlReader : IReader
    {
        public LocalizationData ReadFile(string pathToFile)
        {
            // The stream is opened here and disposed once read, whereas ReadStream and ReadStreams
            // leave the streams they receive open for the caller.
            using (var stream = FileHelper.GetStream(pathToFile))
            {
                return ReadStream(stream);
            }
        }

        public LocalizationData ReadFiles(IEnumerable<string> pathToFiles)
        {
            // Select is lazy, so each file is read only when Merge reaches it, and one failing
            // file throws out of Merge with no partial result.
            return Merge(pathToFiles.Select(ReadFile));
        }

        public LocalizationData ReadStream(Stream stream)
        {
            var document = XDocument.Load(stream);
            Validator.ValidateLocalizationDataXDocument(document);
            using (var reader = document.CreateReader())
            {
                return (LocalizationData)new DataContractSerializer(typeof(LocalizationData)).ReadObject(reader);
            }
        }

        public LocalizationData ReadStreams(IEnumerable<Stream> streams)
        {
            return Merge(streams.Select(ReadStream));
        }

        /// <summary>
        /// The default pattern "*" takes every file in the folder.
        /// </summary>
        public LocalizationData ReadFilesFromFolder(string pathToDirectory, string searchPattern = "*")
        {
            if (!FileHelper.DirectoryExists(pathToDirectory))
            {
                ExceptionHelper.ThrowDirectoryNotFoundException(string.Format("The directory {0} does not exist.", pathToDirectory));
            }
            return ReadFiles(FileHelper.GetFilesOfFolder(pathToDirectory, searchPattern));
        }

        private static LocalizationData Merge(IEnumerable<LocalizationData> parts)
        {
            // With no inputs the result is empty data with an empty list, not null.
            var result = new LocalizationData { LocalizationItems = new List<LocalizationItem>() };
            foreach (var part in parts)
            {
                result.Add(part);
            }
            return result;
        }
    }
}
