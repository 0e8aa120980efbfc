/*
 * Parses command-line tokens into a map of switch names to values, which StartSetupWithoutGUI
 * reads through the indexer and ParameterKeys. A switch is written "-name", "--name" or "/name",
 * and its value either follows "=" or ":" in the same token or comes as the next token. A switch
 * without a value is stored as "true". The first value seen for a name wins, and later duplicates
 * are ignored.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace DTMSetup.ArgumentParser
{
    public class Arguments
    {
        /// <summary>
        /// StringDictionary stores its keys in lowercase, so lookups ignore case and ParameterKeys
        /// returns lowercase names.
        /// </summary>
        private StringDictionary mParameters;

        public Arguments(string[] Args)
        {
            mParameters = new StringDictionary();
            // The split makes at most three parts, so "/targetDir:C:\App" gives "", "targetDir"
            // and "C:\App", and the colon after C stays in the value.
            Regex splitter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            // Strips one optional quote at each end, so "\"C:\App\"" becomes C:\App.
            Regex remover = new Regex(@"^['""]?(.*?)['""]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;
            string[] Parts = null;

            foreach (string Txt in Args) {
                // A token with no switch prefix after a pending switch is that switch's value, kept whole.
                Parts = (Parameter != null && !Txt.StartsWith("-") && !Txt.StartsWith("/"))
                    ? new string[] { Txt }
                    : splitter.Split(Txt, 3);
                switch (Parts.Length) {
                    case 1://Found a value (/-value -value /value value)
                        // A bare value that follows no pending switch is dropped.
                        if (Parameter != null) {
                            if (!mParameters.ContainsKey(Parameter)) {
                                Parts[0] =
                                    remover.Replace(Parts[0], "$1");

                                mParameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }
                        break;

                    case 2://Found just a switch(-/switch or switch value)
                        // The earlier switch got no value before this new one, so it becomes a
                        // flag.
                        if (Parameter != null) {
                            if (!mParameters.ContainsKey(Parameter))
                                mParameters.Add(Parameter, "true");
                        }
                        Parameter = Parts[1];
                        break;

                    case 3://Found parameter switch (-/parameter=value or parameter:value)
                        if (Parameter != null) {
                            if (!mParameters.ContainsKey(Parameter))
                                mParameters.Add(Parameter, "true");
                        }

                        Parameter = Parts[1];
                        if (!mParameters.ContainsKey(Parameter)) {
                            Parts[2] = remover.Replace(Parts[2], "$1");
                            mParameters.Add(Parameter, Parts[2]);
                        }
                        Parameter = null;
                        break;
                }
            }
            // A switch still pending when the tokens run out, such as a trailing "-quiet", becomes
            // "true".
            if (Parameter != null) {
                if (!mParameters.ContainsKey(Parameter)) {
                    mParameters.Add(Parameter, "true");
                }
            }
        }

        public string this[string Param] {
            get {
                // Returns null for a name that was never given, and callers use that as their test
                // for absence.
                return mParameters[Param];
            }
        }

        public string[] ParameterKeys {
            get {
                System.Collections.ArrayList keys = new System.Collections.ArrayList();
                foreach (string key in mParameters.Keys) {
                    keys.Add(key);
                }
                return (string[])keys.ToArray(typeof(string));
            }
        }
    }
}
