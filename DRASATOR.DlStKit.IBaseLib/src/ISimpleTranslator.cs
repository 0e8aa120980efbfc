namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Summary of ISimpleTranslator.
    /// </summary>
    public interface ISimpleTranslator
    {
        string Translate(string Text, int ContextID, int LanguageID);
        string GetText(object TextOrID, int ContextID, int LanguageID);
    } // ISimpleTranslator
} // namespace DRASATOR.DlStKit.IBaseLib   
