/*
 * Loads the bundle's manifest XML from the directory of the executing assembly. It turns each
 * WixPackageProperties element under the root into a WixPackageInfo, indexed by package id, so
 * packages can be looked up by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
	public class BootstrapperApplicationData
	{
		public BootstrapperApplicationData(XDocument document)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));

			_packageProperties = InitializePackageProperties(document);
		}

		public int PackageCount => _packageProperties.Count;

		public static BootstrapperApplicationData LoadFromManifest()
		{
			return new(LoadManifest());
		}

		public WixPackageInfo GetPackage(string packageId)
		{
			// An unknown id yields null rather than throwing, despite the non-nullable return
			// type, so callers must check for null.
			if (_packageProperties.TryGetValue(packageId, out var package))
				return package;

			return null!;
		}

		private static XDocument LoadManifest()
		{
			var fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), BootstrapperApplicationDataManifestFileName);
			return XDocument.Load(fileName);
		}

		private Dictionary<string, WixPackageInfo> InitializePackageProperties(XDocument document)
		{
			// ToDictionary throws if two elements share a package id, or if an element has no
			// Package attribute and so a null key.
			return document.Root.Elements(WixNamespaces.Bal + "WixPackageProperties")
				.Select(node => new WixPackageInfo(node))
				.ToDictionary(info => info.PackageId);
		}

		private const string BootstrapperApplicationDataManifestFileName = "BootstrapperApplicationData.xml";

		private readonly Dictionary<string, WixPackageInfo> _packageProperties;
	}
}
