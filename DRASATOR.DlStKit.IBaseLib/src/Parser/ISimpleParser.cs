/*
 * Parser contract: Parse takes either an argument array or a single string, and typed getters then
 * look up a name, each taking a default of its own type.
 */
namespace DRASATOR.DlStKit.IBaseLib.Parser
{
    /// <summary>
    /// Summary of ISimpleParser.
    /// </summary>
    public interface ISimpleParser
    {
        int Parse(string[] strArgs);
        int Parse(string strArg);
        bool getAsBool(string strName, bool bDefaultValue);
        string getAsString(string strName, string strDefaultValue);
        int getAsInt(string strName, int iDefaultValue);
        float getAsFloat(string strName, float flDefaultValue);
    }
}
