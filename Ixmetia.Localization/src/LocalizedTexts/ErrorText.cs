namespace Ixmetia.Localization.LocalizedTexts
{
    public static class ErrorText
    {
        /// <summary>
        /// This class shares its name with Ixmetia.Localization.ErrorText. Code in the
        /// LocalizedTexts namespace binds to this one first. Arguments go in this order: id, count,
        /// text.
        /// </summary>
        public const string ErrorMessageNotEnoughPlaceholders = "Error at controllId with Id:{0}. Number of placeholder(s) {1} does not fit to the text {2}";
        public const string ErrorMessageCommonErrorWhileSetPlaceholders = "Error at controllId with Id:{0}. Error while filling text {1} with placeholders {2}";
    }
}
