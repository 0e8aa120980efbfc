// Stands in for the DTM toolkit's common library (Ixmetia.Common): type lookup by name.
using System;
using System.IO;
using System.Reflection;

namespace Ixmetia.Common.ExtensionMethods
{
    public static class AssemblyExtension
    {
        /// <summary>
        /// The type named "Namespace.Type, Assembly"; when the assembly is not loaded it is loaded
        /// from the given folder. null when it can't be found.
        /// </summary>
        public static Type GetTypeFromPath(this string fullQualifiedName, string path)
        {
            var type = Type.GetType(fullQualifiedName, false);
            if (type != null || string.IsNullOrEmpty(path)) return type;
            var parts = fullQualifiedName.Split(new[] { ',' }, 2);
            if (parts.Length < 2) return null;
            var file = Path.Combine(path, new AssemblyName(parts[1].Trim()).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file).GetType(parts[0].Trim(), false) : null;
        }
    }
}
