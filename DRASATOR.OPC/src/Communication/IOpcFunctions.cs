/*
 * Connection, ping and string-valued item read and write operations against an OPC server
 * identified by class id.
 */
namespace DRASATOR.OPC.Communication
{
    public interface IOpcFunctions
    {
        void Connect (string classIdOpcServer);
        void Disconnect();
        bool Ping(string classIdOpcServer);
        string Read(string itemId);
        bool Write(string itemId, string value);
    }
}
