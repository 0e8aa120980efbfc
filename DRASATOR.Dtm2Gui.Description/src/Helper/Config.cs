using System;
using System.Collections.Specialized;

using Ixmetia.Common.Localization;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Common;
using Ixmetia.IDTMKitRemote;

using String = Ixmetia.Common.Localization.String;


namespace DRASATOR.Dtm2Gui.Description.Helper
{
    /// <summary>
    /// Configuration helper for the creation of GUI descriptions.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Returns the valid string for the command handlers. Removes the version information.
        /// </summary>
        public static string GetCommandHandlerValidName(string fullQualifiedHandler)
        {
            int versionIndex = fullQualifiedHandler.IndexOf(", Version");
            // A match at index 0 would leave an empty name, so only a positive index trims;
            // otherwise the input comes back unchanged. A null input throws before this check.
            if (versionIndex > 0)
            {
                return fullQualifiedHandler.Substring(0, versionIndex);
            }
            else
            {
                return fullQualifiedHandler;
            }
        }

        #region Localization
        /// <summary>
        /// Create a LanguageDescriptor
        /// </summary>
        /// <param name="textResourceID">ReseourceID in textresource-file.</param>
        /// <param name="helpResourceID">ReseourceID in textresource-file.</param>
        /// <returns>LanguageDescriptor</returns>
        public static LanguageDescriptor CreateLanguageDescription(string textResourceID, string helpResourceID)
        {
            // A null or empty resource ID gives a String built with false as its second argument,
            // so blank text or help never takes the resource path.
            return new LanguageDescriptor()
            {
                Text = new String(textResourceID, (!string.IsNullOrEmpty(textResourceID))),
                Help = new String(helpResourceID, (!string.IsNullOrEmpty(helpResourceID)))
            };
        }

        /// <summary>
        /// Creates the LanguageDescriptor by dictionaries containing the localized text/help text for each language.
        /// The dictionary keys are the two letter language ISO key. 
        /// </summary>
        /// <param name="textDictionary">Dictionary containing the localized text. Key is the two letter language ISO key.</param>
        /// <param name="helpTextDictionary">Dictionary containing the localized help text. Key is the two letter language ISO key.</param>
        /// <returns>The LanguageDescriptor.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="textDictionary"/> isn't allowed to be null!</exception>
        /// <exception cref="ArgumentException">The given dictionary(ies) must contain the english localization! In this case the dictionary key will be "en"</exception>
        public static LanguageDescriptor CreateLanguageDescriptionByDictionary(
            StringDictionary textDictionary,
            StringDictionary helpTextDictionary)
        {

            // Only the text dictionary is required. The help dictionary may be null, and then the
            // help falls back to an empty string.
            if (textDictionary == null)
            {
                throw new ArgumentNullException("textDictionary");
            }

            // StringDictionary stores keys in lower case, so an "EN" key passes this check as
            // well.
            if (!textDictionary.ContainsKey("en"))
            {
                throw new ArgumentException("The dictionary must contain the english localization with the two letter ISO key 'en'", "textDictionary");
            }

            if (helpTextDictionary != null)
            {
                if (!helpTextDictionary.ContainsKey("en"))
                {
                    throw new ArgumentException("The dictionary must contain the english localization with the two letter ISO key 'en'", "helpTextDictionary");
                }
            }

            // The English entry becomes the String's base value. Passing false means the
            // dictionary value is used as literal text, not as a resource ID.
            string localizedTextKey = textDictionary["en"];
            string localizedHelpTextKey = string.Empty;

            if (helpTextDictionary != null)
            {
                localizedHelpTextKey = helpTextDictionary["en"];
            }


            // Both Strings are created before the loops, so the English value is both the base and
            // an added "en" entry.
            LanguageDescriptor retValue = new LanguageDescriptor()
            {
                Text = new String(localizedTextKey, false),
                Help = new String(localizedHelpTextKey, false)
            };

            // Every language is added, "en" included, so each key must be acceptable to
            // String.Add. Keys come back lower case from StringDictionary.
            foreach (string key in textDictionary.Keys)
            {
                retValue.Text.Add(key, textDictionary[key]);
            }
            if (helpTextDictionary != null)
            {
                foreach (string key in helpTextDictionary.Keys)
                {
                    retValue.Help.Add(key, helpTextDictionary[key]);
                }
            }

            return retValue;
        }
        #endregion
    }

    /// <summary>
    /// Helper class for GUI user rights.
    /// </summary>
    public class UserRights
    {
        /// <summary>
        /// allRights lets every user level read the element.
        /// </summary>
        public static DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor CreateUserRightsDescriptorWithReadevelEverybody()
        {
            return new DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor
            {
                ReadRights = CreateAccessRights(AccessRights.allRights)
            };
        }

        public static DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor CreateUserRightsDescriptorWithReadLevelCustomer()
        {
            return new DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor
            {
                ReadRights = CreateAccessRights(AccessRights.customer)
            };
        }

        public static DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor CreateUserRightsDescriptorWithReadLevelService()
        {
            return new DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor
            {
                ReadRights = CreateAccessRights(AccessRights.serviceUp)
            };
        }

        public static DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor CreateUserRightsDescriptorWithReadLevelFactory()
        {
            return new DRASATOR.DeviceControlsLib.GuiDescription.Common.UserRightsDescriptor
            {
                ReadRights = CreateAccessRights(AccessRights.factory)
            };
        }

        /// <summary>
        /// Only the read level is set here; write rights stay at the descriptor's default.
        /// </summary>
        public static DRASATOR.DeviceControlsLib.GuiDescription.Common.AccessRightsDescriptor CreateAccessRights(AccessRights accessLevel)
        {
            return new DRASATOR.DeviceControlsLib.GuiDescription.Common.AccessRightsDescriptor()
            {
                AccessLevel = accessLevel
            };
        }
    }
}
