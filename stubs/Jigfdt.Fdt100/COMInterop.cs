// Stand-in for the COM persistence interfaces of the FDT 1.2 interop assembly (Jigfdt.COMInterop),
// as plain .NET interfaces. The stream is the framework's System.Runtime.InteropServices.UCOMIStream.
using System;
using System.Runtime.InteropServices;

namespace Jigfdt.COMInterop
{
    /// <summary>Gives the class id of a persistent object.</summary>
    public interface UCOMIPersist
    {
        void GetClassID(out Guid guid);
    }

    /// <summary>Persistence of a DTM through a stream of the frame's project.</summary>
    public interface UCOMIPersistStreamInit
    {
        void GetClassID(out Guid guid);
        int IsDirty();
        void Load(UCOMIStream stream);
        void Save(UCOMIStream stream, bool clearDirty);
        void GetSizeMax(out long size);
        void InitNew();
    }
}
