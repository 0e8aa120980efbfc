/*
 * Wraps one detected bundle package and keeps the user's choice in the engine numeric variable
 * Install_ followed by the id, where 1 means Present and any other value Absent. The constructor
 * works out whether the package is required from that variable's existence and the id's
 * architecture suffix. It forces ineligible packages to Absent and, on an upgrade, seeds the
 * choice from the detected state. DesiredState reads and writes the variable, so the engine sees
 * the choice when it plans.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace DRASATOR.Servicetool.Setup.Installer.Wix
{
	public class WixPackage : IPackage
	{
		private static readonly Architecture s_currentArchitecture = DetectCurrentArchitecture();

		private readonly Architecture _architecture;
		private readonly Engine _engine;
		private readonly string _hideVariable;
		private readonly string _installVariable;
		private readonly WixPackageInfo _packageInfo;

		public WixPackage(DetectionState bundleState, WixPackageInfo packageInfo, Engine engine, DetectionState detectionState)
		{
			_packageInfo = packageInfo ?? throw new ArgumentNullException(nameof(packageInfo));
			_engine = engine ?? throw new ArgumentNullException(nameof(engine));

			DetectionState = detectionState;

			_installVariable = "Install_" + PackageId;
			_hideVariable = "Hide_" + PackageId;

			// A package with no Install_ variable cannot be deselected and is always wanted
			// present, unless it is not eligible for the current architecture.
			_architecture = GetPackageArchitecture(PackageId);
			IsRequired = !_engine.NumericVariables.Contains(_installVariable) && IsEligibleForCurrentArchitecture();

			// If the package is not eligible to be installed on the current architecture then
			// remove it from the bundle by setting it to Absent.
			if (!IsEligibleForCurrentArchitecture())
				SetDesiredState(Installer.DetectionState.Absent);

			// Only the existence of this variable matters; its value is never read.
			var indeterminateProgressVariable = "IndeterminateProgress_" + PackageId;
			IndeterminateProgress = _engine.NumericVariables.Contains(indeterminateProgressVariable);

			// If we are upgrading an existing bundle then the engine expects us to change the desired state.
			if (bundleState == Installer.DetectionState.OlderVersionPresent)
			{
				// Runs after the architecture step, so its value replaces that one. A package
				// detected Present or OlderVersionPresent gets 1, and any other detected state
				// gets 0.
				var detectedState = DetectionState == Installer.DetectionState.Present || DetectionState == Installer.DetectionState.OlderVersionPresent
					? Installer.DetectionState.Present
					: Installer.DetectionState.Absent;
				SetDesiredState(detectedState);
			}
		}

		public DetectionState DesiredState
		{
			get => GetDesiredState();
			set
			{
				// Assigning the current value returns early, so required packages throw only when
				// a real change is requested.
				if (value == DesiredState) return;

				if (IsRequired)
					throw new InvalidOperationException("Can't change desired state of required packages.");
				SetDesiredState(value);
			}
		}

		public DetectionState DetectionState { get; }

		/// <summary>
		/// The Hide_ variable hides the package just by existing, whatever its value.
		/// </summary>
		public bool HideFromSelection => IsPrerequisite || _engine.NumericVariables.Contains(_hideVariable) || !IsEligibleForCurrentArchitecture();

		public bool IndeterminateProgress { get; }

		public bool IsRequired { get; }


		public string DisplayName => _packageInfo.DisplayName;

		public bool IsPrerequisite => _packageInfo.IsPrerequisite;

		public string PackageId => _packageInfo.PackageId;

		public bool Permanent => _packageInfo.Permanent;

		public Version Version => _packageInfo.Version;

		public bool Vital => _packageInfo.Vital;

		private static Architecture DetectCurrentArchitecture()
		{
			// Decided by the operating system, not the process, so a 32-bit process on 64-bit
			// Windows counts as X64.
			return Environment.Is64BitOperatingSystem ? Architecture.X64 : Architecture.X86;
		}

		private static Architecture GetPackageArchitecture(string packageId)
		{
			// The suffix check is case-sensitive; for example, an id ending in x64 maps to X64,
			// and an id with neither suffix suits any architecture.
			if (packageId.EndsWith("x86"))
				return Architecture.X86;
			if (packageId.EndsWith("x64"))
				return Architecture.X64;
			return Architecture.Any;
		}

		private DetectionState GetDesiredState()
		{
			if (IsRequired) return Installer.DetectionState.Present;
			// Any value other than 1, such as 0 or 2, reads as Absent.
			if (_engine.NumericVariables[_installVariable] != 1) return Installer.DetectionState.Absent;
			return Installer.DetectionState.Present;
		}

		private bool IsEligibleForCurrentArchitecture()
		{
			return _architecture == Architecture.Any || _architecture == s_currentArchitecture;
		}

		private void SetDesiredState(DetectionState value)
		{
			// Only Present stores 1; every other state, including OlderVersionPresent, stores 0.
			_engine.NumericVariables[_installVariable] = value == Installer.DetectionState.Present ? 1 : 0;
		}

		private enum Architecture
		{
			Any,
			X86,
			X64
		}
	}
}
