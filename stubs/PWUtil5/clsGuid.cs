// Stand-in for the frame's plug-in utility library (PWUtil5.clsGuid): new request guids.
using System;

namespace PWUtil5
{
    public static class clsGuid
    {
        /// <summary>A new guid as text, in braces when <paramref name="withBraces"/> is set.</summary>
        public static string GetGuid(bool withBraces = false)
        {
            return Guid.NewGuid().ToString(withBraces ? "B" : "D").ToUpperInvariant();
        }
    }
}
