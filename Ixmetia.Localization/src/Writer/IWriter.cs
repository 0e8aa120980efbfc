/*
 * Contract for saving LocalizationData to a file at the given full path.
 */
using Ixmetia.Localization.Data;

namespace Ixmetia.Localization.Writer
{
    public interface IWriter
    {
        void WriteInFile(LocalizationData localizationData, string fullFileName);
    }
}
