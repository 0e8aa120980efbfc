/*
 * Exposes one localization string, which holds a value per language code plus a separate Value, to
 * remote callers through ILocalisationString.
 */
using System.Collections;

namespace Ixmetia.DTMKit.Localisation
{
    public class RemoteProxyString : Ixmetia.Common.Remoting.RemotingObject, Ixmetia.IDTMKitRemote.Kernel.ILocalisationString
    {
        private Ixmetia.Common.Localization.String mLocalisationString;

        public RemoteProxyString(Ixmetia.Common.Localization.String localisationString)
        {
            mLocalisationString = localisationString;
        }

        #region ILocalisationString Members

        public string GetValue(string languageCode)
        {
            // Unknown language codes give an empty string instead of an exception.
            if (mLocalisationString.Values.ContainsKey(languageCode))
            {
                return mLocalisationString.Values[languageCode];
            }
            else
            {
                return "";
            }
        }

        public string[] Languages
        {
            get {
                // Builds a fresh array on each read, so changing it does not affect the string;
                // the order is the key order of the Values collection.
                ArrayList languages = new ArrayList();
                languages.AddRange(mLocalisationString.Values.Keys);

                string[] retLanguages = new string[languages.Count];

                for (int i = 0; i < languages.Count; i++)
                {
                    retLanguages[i] = languages[i] as string;
                }

                return retLanguages;
            }
        }

        public string Value
        {
            get { return mLocalisationString.Value; }
        }

        #endregion

    }


}
