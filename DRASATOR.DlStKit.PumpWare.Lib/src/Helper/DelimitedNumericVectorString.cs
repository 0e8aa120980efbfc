/*
 * Parses a string of integers joined by a separator into an int array and orders such strings part
 * by part. The constructors store the text, take or detect the separator with DetectSeparator, and
 * split the text with ConvertVector. From then on the comparison methods use only NumericVector.
 * CompareTo either pads the shorter vector through CorrectVectorLength and compares with
 * CompareNumVector, or ranks by length alone. The Sort and LengthCompare settings of the instance
 * being called decide the result, never those of the other value.
 */
using System;

namespace DRASATOR.DlStKit.PumpWare.Lib.Helper
{
    public class DelimitedNumericVectorString : IComparable<DelimitedNumericVectorString>, IComparable<string>, IComparable
    {
        public enum Sorting { Ascending, Descending }
        public enum LengthComparing { Ignore, ShorterIsGreater, ShorterIsSmaller}

        public Sorting Sort
        {
            get { return mSort; }
            set { mSort = value; }
        }
        public LengthComparing LengthCompare
        {
            get { return mLengthCompare; }
            set { mLengthCompare = value; }
        }

        public string StringContent
        {
            get { return mStringContent; }
        }

        public int[] NumericVector
        {
            get { return mNumericVector; }
        }

        public char Separator
        {
            get { return mSeparator; }
            // Setting the separator does not split StringContent again, so NumericVector keeps the
            // parts found at construction.
            set { mSeparator = value; }
        }

        private Sorting mSort = Sorting.Ascending;
        private LengthComparing mLengthCompare = LengthComparing.Ignore;
        private string mStringContent = "";
        private int[] mNumericVector = new int[0];
        /// <summary>
        /// '.' is only the field's default, because both constructors overwrite it.
        /// </summary>
        private char mSeparator = '.';

        public DelimitedNumericVectorString(string VectorString)
        {
            mStringContent = VectorString;
            // DetectSeparator returns the char with code 0 when the text has no control or
            // punctuation char. Split then finds no separator and the whole text is one part, so
            // "42" gives {42}.
            mSeparator = DetectSeparator(VectorString);
            mNumericVector = ConvertVector(VectorString, mSeparator);
        }

        public DelimitedNumericVectorString(string VectorString, char SeparationChar)
        {
            mStringContent = VectorString;
            mSeparator = SeparationChar;
            mNumericVector = ConvertVector(VectorString, mSeparator);
        }


        #region IComparable<DelimitedNumericVectorString> Members

        public int CompareTo(DelimitedNumericVectorString other)
        {
            // In Ignore mode the shorter vector is padded with zeros, so "1.2" equals "1.2.0".
            int RetVal = 0;

            if (mNumericVector.Length == other.mNumericVector.Length)
            {
                RetVal = CompareNumVector(mNumericVector, other.mNumericVector);
            }
            else
            {
                if (mNumericVector.Length > other.mNumericVector.Length)
                {
                    // ShorterIsSmaller and ShorterIsGreater decide on length alone and skip the
                    // parts. Sort does not reverse these results.
                    if (LengthCompare == LengthComparing.ShorterIsSmaller)
                    {
                        RetVal = 1;
                    }
                    else if (LengthCompare == LengthComparing.ShorterIsGreater)
                    {
                        RetVal = -1;
                    }
                    else
                    {
                        // Example in Ignore mode: this "1.2.1" against "1.2" pads the other to
                        // {1,2,0}. The third part, 1 > 0, gives 1, or -1 under Descending.
                        int[] vec = CorrectVectorLength(other.mNumericVector, mNumericVector.Length);
                        RetVal = CompareNumVector(mNumericVector, vec);
                    }
                }
                else if (mNumericVector.Length < other.mNumericVector.Length)
                {
                    // Example: this "9" against "1.0" under ShorterIsSmaller gives -1, although 9
                    // > 1.
                    if (LengthCompare == LengthComparing.ShorterIsSmaller)
                    {
                        RetVal = -1;
                    }
                    else if (LengthCompare == LengthComparing.ShorterIsGreater)
                    {
                        RetVal = 1;
                    }
                    else
                    {
                        int[] vec = CorrectVectorLength(mNumericVector, other.mNumericVector.Length);
                        RetVal = CompareNumVector(vec, other.NumericVector);
                    }
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Returns a new array of NewLength that copies p and fills the rest with 0. A shorter
        /// NewLength would cut p, but CompareTo only passes the longer length.
        /// </summary>
        private int[] CorrectVectorLength(int[] p, int NewLength)
        {
            int[] RetVal = new int[NewLength];
            for (int i = 0; i < NewLength; i++)
            {
                if (i < p.Length)
                {
                    RetVal[i] = p[i];
                }
                else
                {
                    RetVal[i] = 0;
                }
            }
            return RetVal;
        }

        /// <summary>
        /// Walks the length of the first array and returns the sign of the first differing part, or
        /// 0 if none differs. The second array must be at least as long, which CompareTo ensures by
        /// padding. The parameter named mNumericVector hides the field of the same name.
        /// </summary>
        private int CompareNumVector(int[] mNumericVector, int[] OtherVector)
        {
            int RetVal = 0;


            for (int i = 0; i < mNumericVector.Length; i++)
            {
                if (mNumericVector[i] > OtherVector[i])
                {
                    RetVal = 1; break;
                }
                else if (mNumericVector[i] < OtherVector[i])
                {
                    RetVal = -1; break;
                }
            }

            // Descending reverses only results from the part-by-part comparison.
            if (Sort == Sorting.Descending)
            {
                RetVal *= -1;
            }

            return RetVal;
        }


        public int CompareTo(string other)
        {
            // The other string gets its own detected separator, not this instance's Separator.
            DelimitedNumericVectorString NumVec = new DelimitedNumericVectorString(other);
            return CompareTo(NumVec);
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// A null obj matches neither type test and so ends in the ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is string)
            {
                return CompareTo((string)obj);
            }
            else if (obj is DelimitedNumericVectorString)
            {
                return CompareTo((DelimitedNumericVectorString)obj);
            }
            else
                throw new ArgumentException("Unsupported type", "obj");
        }

        #endregion



        /// <summary>
        /// "10.2.3" with '.' gives {10,2,3}. A part that is not an integer, including an empty one,
        /// becomes -1.
        /// </summary>
        public static int[] ConvertVector(string StringVector, char Separator)
        {
            int[] RetVal = new int[0];

            // Split keeps empty parts, so "1..2" gives three parts and becomes {1,-1,2}.
            string[] sv = StringVector.Split(Separator);

            RetVal = new int[sv.Length];
            for (int i = 0; i < sv.Length; i++)
            {
                try
                {
                    // Convert.ToInt32 accepts a leading sign and surrounding whitespace, so a part
                    // such as " -3" becomes -3. A part beyond the int range throws and also
                    // becomes -1.
                    RetVal[i] = System.Convert.ToInt32(sv[i]);
                }
                catch
                {
                    RetVal[i] = -1;
                }
            }

            return RetVal;
        }

        /// <summary>
        /// Erkennung des Trennzeichens, analog Excel.
        /// 
        /// Reihenfolge:
        ///  1. Buchstaben
        ///  2. Kontrollzeichen ( Tastatur Steuerzeichen)
        ///  3. Satzzeichen
        /// </summary>
        /// <param name="DelimitedNumString"></param>
        /// <returns></returns>
        public static char DetectSeparator(string DelimitedNumString)
        {
            // Scans left to right and returns the first char that is a control or punctuation
            // char, skipping digits and letters. Spaces and symbols such as '+' are also passed
            // over. So "1.2.3" gives '.', "1-2" gives '-', "1\t2" gives the tab, and "1 2" finds
            // nothing and returns the zero char.
            char RetVal = (char)0;
            for (int i = 0; i < DelimitedNumString.Length; i++)
            {
                if (char.IsDigit(DelimitedNumString[i]))
                {
                    continue;
                }
                else if (char.IsLetter(DelimitedNumString[i]))
                {
                    continue;
                }
                else if (char.IsControl(DelimitedNumString[i]))
                {
                    RetVal = DelimitedNumString[i];
                    break;
                }
                else if (char.IsPunctuation(DelimitedNumString[i]))
                {
                    RetVal = DelimitedNumString[i];
                    break;
                }
            }
            return RetVal;
        }


    }
}
