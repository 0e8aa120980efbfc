/*
 * Declares a paired contract for turning a function's content into XML text and restoring it from
 * XML text.
 */
namespace Ixmetia.DTMKit.FunctionSerializer
{
    public interface IFunctionSerializer
    {
        #region 序列化与反序列化

        /// <summary>
        /// 序列化功能，整合本功能中所有的信息转化生成ＸＭＬ
        /// </summary>
        string SerializeFunctionContent();

        bool DeserializeFunctionContent(string xmlContent);

        #endregion
    }
}
