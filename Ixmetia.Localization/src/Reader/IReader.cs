/*
 * Contract for loading localization data from one file, several files, streams or the matching
 * files of a folder, each result given as one LocalizationData.
 */
using System.Collections.Generic;
using System.IO;
using Ixmetia.Localization.Data;

namespace Ixmetia.Localization.Reader
{
    public interface IReader
    {
        LocalizationData ReadFile(string pathToFile);
        LocalizationData ReadFiles(IEnumerable<string> pathToFiles);
        LocalizationData ReadStream(Stream stream);
        LocalizationData ReadStreams(IEnumerable<Stream> streams);
        LocalizationData ReadFilesFromFolder(string pathToDirectory, string searchPattern = "*");
    }
}
