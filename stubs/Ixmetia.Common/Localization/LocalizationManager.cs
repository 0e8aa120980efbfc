// Stands in for the DTM toolkit's common library (Ixmetia.Common): looks up resource ids
// "[AssemblyFile|]Assembly|ResourceBaseName|KEY" in that assembly's embedded resources; ids
// "ResourceBaseName.KEY" and plain keys in the resources of the assemblies in its assembly folder.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Ixmetia.Common.Localization
{
    public class LocalizationManager : ILocalizationManager
    {
        private readonly string mAssemblyDirectory;
        private readonly string mLocalizationFilesPath;
        private readonly Dictionary<string, ResourceManager> mResourceManagers = new Dictionary<string, ResourceManager>();

        public LocalizationManager() : this(Path.GetDirectoryName(typeof(LocalizationManager).Assembly.Location), null) { }

        /// <param name="assemblyDirectory">Folder the resource assemblies are loaded from when not yet loaded.</param>
        /// <param name="localizationFilesPath">Folder holding the satellite language folders (e.g. de\).</param>
        public LocalizationManager(string assemblyDirectory, string localizationFilesPath)
        {
            mAssemblyDirectory = assemblyDirectory;
            mLocalizationFilesPath = localizationFilesPath;
            CurrentCulture = Thread.CurrentThread.CurrentUICulture;
        }

        public CultureInfo CurrentCulture { get; private set; }

        /// <summary>Neutral language "en" plus each culture folder with satellite resources next to the assemblies or in the localization folder.</summary>
        public IReadOnlyDictionary<string, string> AvailableLanguages
        {
            get
            {
                var languages = new SortedDictionary<string, string> { { "en", CultureInfo.GetCultureInfo("en").NativeName } };
                foreach (var dir in new[] { mAssemblyDirectory, mLocalizationFilesPath }.Where(Directory.Exists).SelectMany(Directory.GetDirectories))
                {
                    if (!Directory.GetFiles(dir, "*.resources.dll").Any()) continue;
                    try { var c = CultureInfo.GetCultureInfo(Path.GetFileName(dir)); languages[c.Name] = c.NativeName; }
                    catch (CultureNotFoundException) { }
                }
                return new Dictionary<string, string>(languages);
            }
        }

        public void UseCurrentCulture() => CurrentCulture = Thread.CurrentThread.CurrentUICulture;

        public void SetCurrentCulture(string cultureName) => CurrentCulture = CultureInfo.GetCultureInfo(cultureName);

        /// <summary>The text for the current culture (falling back to the parent and neutral ones), formatted with args; the KEY itself when none is found.</summary>
        public string GetResString(string resourceId, params object[] args)
        {
            if (resourceId == null) return null;
            string key;
            var manager = FindResourceManager(resourceId, out key);
            string text = null;
            try { text = manager?.GetString(key, CurrentCulture); }
            catch (MissingManifestResourceException) { }
            if (text == null) text = key;
            if (args == null || args.Length == 0) return text;
            try { return string.Format(CurrentCulture, text, args); }
            catch (FormatException) { return text; }
        }

        public Bitmap GetResImage(string resourceId)
        {
            var value = GetResObject(resourceId, out var stream);
            if (value is Bitmap bitmap) return bitmap;
            if (value is Icon icon) return icon.ToBitmap();
            if (stream == null) return null;
            using (stream)
            {
                return resourceId.EndsWith(".ico", StringComparison.OrdinalIgnoreCase) ? new Icon(stream).ToBitmap() : new Bitmap(stream);
            }
        }

        public Icon GetResIcon(string resourceId)
        {
            var value = GetResObject(resourceId, out var stream);
            if (value is Icon icon) return icon;
            if (value is Bitmap bitmap) return Icon.FromHandle(bitmap.GetHicon());
            if (stream == null) return null;
            using (stream) return new Icon(stream);
        }

        public Icon GetIconFromFilePath(string filePath) => File.Exists(filePath) ? new Icon(filePath) : null;

        /// <summary>An image is either an entry of the .resources or a file embedded as "Assembly.ResourceBaseName.KEY".</summary>
        private object GetResObject(string resourceId, out Stream stream)
        {
            stream = null;
            if (resourceId == null) return null;
            var parts = resourceId.Split('|');
            if (parts.Length < 3) return null;
            var assembly = FindAssembly(parts);
            if (assembly == null) return null;
            string key;
            var manager = FindResourceManager(resourceId, out key);
            try
            {
                var value = manager?.GetObject(key, CurrentCulture);
                if (value != null) return value;
            }
            catch (MissingManifestResourceException) { }
            stream = assembly.GetManifestResourceStream(parts[parts.Length - 3] + "." + parts[parts.Length - 2] + "." + key);
            return null;
        }

        private ResourceManager FindResourceManager(string resourceId, out string key)
        {
            var parts = resourceId.Split('|');
            key = parts[parts.Length - 1];
            if (parts.Length < 3) return FindResourceManagerInFolder(resourceId, ref key);
            var baseName = parts[parts.Length - 3] + "." + parts[parts.Length - 2];
            return GetResourceManager(baseName, () => FindAssembly(parts));
        }

        private ResourceManager GetResourceManager(string baseName, Func<Assembly> assembly)
        {
            lock (mResourceManagers)
            {
                if (!mResourceManagers.TryGetValue(baseName, out var manager))
                {
                    var found = assembly();
                    manager = found == null ? null : new ResourceManager(baseName, found);
                    mResourceManagers[baseName] = manager;
                }
                return manager;
            }
        }

        /// <summary>The first resource of the loaded assemblies from the assembly folder that holds the id, read as "ResourceBaseName.KEY" or as a plain KEY.</summary>
        private ResourceManager FindResourceManagerInFolder(string resourceId, ref string key)
        {
            if (mAssemblyDirectory == null) return null;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !string.IsNullOrEmpty(a.Location) && Path.GetDirectoryName(a.Location) == mAssemblyDirectory);
            foreach (var assembly in assemblies)
            {
                foreach (var baseName in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources")).Select(n => n.Substring(0, n.Length - ".resources".Length)))
                {
                    var candidate = resourceId.StartsWith(baseName + ".") ? resourceId.Substring(baseName.Length + 1) : resourceId;
                    var manager = GetResourceManager(baseName, () => assembly);
                    try
                    {
                        if (manager.GetString(candidate, CurrentCulture) == null) continue;
                    }
                    catch (MissingManifestResourceException) { continue; }
                    key = candidate;
                    return manager;
                }
            }
            return null;
        }

        private Assembly FindAssembly(string[] parts)
        {
            var name = parts[parts.Length - 3];
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
            if (loaded != null) return loaded;
            var candidates = new List<string>();
            if (parts.Length > 3) candidates.Add(parts[parts.Length - 4]);
            if (mAssemblyDirectory != null) candidates.AddRange(new[] { ".dll", ".exe" }.Select(ext => Path.Combine(mAssemblyDirectory, name + ext)));
            var file = candidates.FirstOrDefault(File.Exists);
            return file == null ? null : Assembly.LoadFrom(file);
        }
    }
}
