namespace Ixmetia.DTMKit
{
    /// <summary>
    /// The namespace doc.
    /// </summary>
    public class NamespaceDoc
    {
    }
}
