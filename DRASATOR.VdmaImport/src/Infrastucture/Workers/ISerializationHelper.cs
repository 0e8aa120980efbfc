/*
 * Declares one operation, which reads the given stream and returns the SerializedSpec deserialized
 * from it.
 */
using DRASATOR.VdmaImport.Infrastucture.Entries;
using System.IO;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
    public interface ISerializationHelper
    {
        SerializedSpec GetDeSerializedSpec(Stream writer);
    }
}
