/*
 * Prepares the texts and flags for an update-check dialog from localized resources and an optional
 * found setup. A non-null setup selects download wording with its version inserted, and enables
 * the download button and link. A null setup selects up-to-date wording and an OK button text. The
 * startup-check switch is not held here but is read from and written to the registry on each
 * access, so all instances share one stored value.
 */
using System;
using Ixmetia.Common;
using Ixmetia.Common.Localization;


namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
	public class UpdateCheckViewModel : PropertyChangedBase
	{
		private readonly SetupVersion mSetupVersion;
		private readonly ILocalizationManager mLocalization;

		public string DownloadLink => mSetupVersion?.DownloadUri?.ToString();
		
		public UpdateCheckViewModel(ILocalizationManager localization, SetupVersion version)
		{
			// A null manager is replaced by the null manager instance, so the GetResString calls
			// below need no null checks.
			mLocalization = localization ?? NullLocalizationManager.Instance;
			Title = mLocalization.GetResString("DRASATOR_SERVICETOOL_UPDATECHECK");
			mSetupVersion = version;

			if (mSetupVersion != null)
			{
				// The resource text is a format string whose {0} receives the setup version, e.g.
				// 2.3.1.
				Text = string.Format(mLocalization.GetResString("DRASATOR.ExtensionPlugIn.UpdateCheck.DownloadUpdateForm.explanationLabel.Text"),
				                     version.Version);
				CancelButtonText = mLocalization.GetResString("DRASATOR.ExtensionPlugIn.UpdateCheck.DownloadUpdateForm.mCancelButton.Text");
				Header = mLocalization.GetResString("DRASATOR.ExtensionPlugIn.UpdateCheck.DownloadUpdateForm.mHeaderLabel.Text");
			}
			else
			{
				Text = mLocalization.GetResString("MSG_TEXT_SERVICETOOLSETUP_UPTODATE");
				CancelButtonText = mLocalization.GetResString("DRASATOR.ExtensionPlugIn.UpdateCheck.DownloadUpdateForm.Ok");
				Header = mLocalization.GetResString("DRASATOR.ExtensionPlugIn.UpdateCheck.DownloadUpdateForm.NoUpdatesAvailable");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the application checks for updates when it starts.
		/// </summary>
		public bool ShowOnStartup
		{
			get => DrasatorRegistry.UpdateCheckEnabled;
			set
			{
				// The registry is written and listeners notified only on a real change, so
				// repeating the stored value does neither.
				if (value != DrasatorRegistry.UpdateCheckEnabled)
				{
					DrasatorRegistry.UpdateCheckEnabled = value;
					NotifyPropertyChanged();
				}
			}
		}
		
		public string Title
		{
			get => GetPropertyValue<string>();
			set => SetPropertyValue(value);
		}
		
		public string Header
		{
			get => GetPropertyValue<string>();
			set => SetPropertyValue(value);
		}

		public string Text
		{
			get => GetPropertyValue<string>();
			set => SetPropertyValue(value);
		}
		
		public string CancelButtonText
		{
			get => GetPropertyValue<string>();
			set => SetPropertyValue(value);
		}

		public bool ShowDownloadButton => mSetupVersion != null;

	}
}
