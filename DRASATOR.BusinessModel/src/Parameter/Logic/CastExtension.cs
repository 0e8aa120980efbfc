namespace DRASATOR.BusinessModel.Parameter.Logic
{
    /// <summary>
    /// The toolkit's object Cast&lt;T&gt;() extension, which the Ixmetia.Common stand-in lacks; used by
    /// the logics to view a descriptor as its concrete type.
    /// </summary>
    internal static class CastExtension
    {
        internal static T Cast<T>(this object value) => (T)value;
    }
}
