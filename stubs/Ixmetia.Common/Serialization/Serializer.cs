// Stands in for the DTM toolkit's common library (Ixmetia.Common): DataContract XML serialization.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmetia.Common.Localization;

namespace Ixmetia.Common.Serialization
{
    /// <summary>
    /// Object graphs are written with their .NET types (NetDataContractSerializer), so they read
    /// back without naming the type; plain DataContract files go through the typed methods.
    /// Deserialized localizable texts get the given localization manager.
    /// </summary>
    public static class Serializer
    {
        public static string Serialize(object graph) => Serialize(graph, null);

        /// <param name="assemblyDirectory">Folder assemblies of the graph's types are loaded from.</param>
        public static string Serialize(object graph, string assemblyDirectory)
        {
            return WithAssemblyDirectory(assemblyDirectory, () =>
            {
                var text = new StringBuilder();
                using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true }))
                {
                    new NetDataContractSerializer().WriteObject(writer, graph);
                }
                return text.ToString();
            });
        }

        /// <summary>Drops Version, Culture and PublicKeyToken from the assembly names, so other builds read the text.</summary>
        public static string RemoveVersionInfoFromAssemblyTag(string serialized)
        {
            return Regex.Replace(serialized, "(Assembly=\"[^\",]+),[^\"]*\"", "$1\"");
        }

        public static object Deserialize(ILocalizationManager localization, string serialized)
        {
            using (var reader = XmlReader.Create(new StringReader(serialized)))
            {
                return CreateSerializer(localization).ReadObject(reader);
            }
        }

        public static object SeralizeFromfile(string filePath, string assemblyDirectory) => SeralizeFromfile(null, filePath, assemblyDirectory);

        /// <summary>Reads an object graph written by Serialize from a file.</summary>
        public static object SeralizeFromfile(ILocalizationManager localization, string filePath, string assemblyDirectory)
        {
            return WithAssemblyDirectory(assemblyDirectory, () =>
            {
                using (var reader = XmlReader.Create(filePath))
                {
                    return CreateSerializer(localization).ReadObject(reader);
                }
            });
        }

        public static void SerializeWithDataContractSerializer<T>(T graph, string filePath)
        {
            using (var writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, graph);
            }
        }

        public static T DeserializeWithDataContractSerializer<T>(string filePath)
        {
            using (var reader = XmlReader.Create(filePath))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }

        private static NetDataContractSerializer CreateSerializer(ILocalizationManager localization)
        {
            return new NetDataContractSerializer(new StreamingContext(StreamingContextStates.All, localization));
        }

        private static T WithAssemblyDirectory<T>(string directory, Func<T> action)
        {
            ResolveEventHandler resolve = (sender, args) =>
            {
                var file = Path.Combine(directory, new AssemblyName(args.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            if (directory != null) AppDomain.CurrentDomain.AssemblyResolve += resolve;
            try { return action(); }
            finally { if (directory != null) AppDomain.CurrentDomain.AssemblyResolve -= resolve; }
        }
    }
}
