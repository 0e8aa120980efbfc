/*
 * Declares the EasyKit driver operations: connecting on a COM port, disconnecting, and reading or
 * writing a value by its MapToVariable name, each reporting success as a bool.
 */
namespace DRASATOR.EasyKit.Communication
{
    public interface IEasyKitFunctions
    {
        //-------------------------------------------------
        // protocol language defined functions
        //-------------------------------------------------
        bool Connect(string comport);
        bool Disconnect();     
    
        //-------------------------------------------------
        // special driver defined functions
        //-------------------------------------------------
        bool Read(string mapToVariable, ref string value);
        bool Write(string mapToVariable, string value);
    }
}
