/*
 * Orders strings naturally: text is compared one character at a time while ignoring letter case,
 * and each run of digits is compared as a whole number. Compare walks both strings with separate
 * indexes. When both indexes reach digits it hands off to CompareNum, which measures each run
 * through ScanNumEnd and moves the indexes to the last digit of the run so the shared increment
 * steps past it. Null sorts before empty, empty sorts before anything else, and a string that runs
 * out first sorts first.
 */
using System;

namespace DRASATOR.DlStKit.PumpWare.Lib.Helper
{
    public class StringLogicalComparer
    {
        #region Comparators
        #region Compare
        /// <summary>
        /// Performs a case-insensitive comparison of two strings.
        /// </summary>
        /// <param name="s1">First string.</param>
        /// <param name="s2">Second string.</param>
        /// <returns>Less than zero, zero, or greater than zero, indicating
        /// the result of the comparison.</returns>
        public static int Compare(string s1, string s2)
        {
            // Handle null and empty
                if (s1 == null && s2 == null) return 0;
                else if (s1 == null) return -1;
                else if (s2 == null) return 1;
                else if (s1.Equals(string.Empty) && s2.Equals(string.Empty)) return 0;
            else if (s1.Equals(string.Empty)) return -1;
                else if (s2.Equals(string.Empty)) return 1;

            // This test applies to the first character only: a string that starts with a space,
            // punctuation or another symbol sorts before one that starts with a letter or digit,
            // e.g. "_x" < "a".
            bool s1Letter = char.IsLetterOrDigit(s1, 0);
            bool s2Letter = char.IsLetterOrDigit(s2, 0);

            // force letters/digits to appear after other characters
                if (s1Letter && !s2Letter) return 1;
                else if (!s1Letter && s2Letter) return -1;

            int i1 = 0, i2 = 0;
            int result = 0;
            bool s1Digit, s2Digit;
            bool s1Char, s2Char;
            while (true)
            {
                // Both indexes are in range here, because the strings are non-empty on entry and
                // the end checks below return before either index passes its string's length.
                s1Digit = char.IsDigit(s1, i1);
                s2Digit = char.IsDigit(s2, i2);

                    if (!s1Digit && !s2Digit) 
                    {
                        s1Char = char.IsLetter(s1, i1);
                        s2Char = char.IsLetter(s2, i2);
                        // Two letters are compared in lowercase form, so "Pump" and "pump" tie.
                        // Two non-letters are compared by UTF-16 code value. A letter paired with
                        // a non-letter is decided in the else branch.
                        if ((s1Char && s2Char) || (!s1Char && !s2Char))
                        {
                            if (s1Char && s2Char)
                            {
                                result = char.ToLower(s1[i1]).CompareTo(char.ToLower(s2[i2]));
                            }
                            else
                            {
                                result = s1[i1].CompareTo(s2[i2]);
                            }
                            if (result != 0) 
                                return result; 
                        }
                        else
                        {
                            // force non-letters to appear less than letters 
                            if (!s1Char && s2Char) 
                                return -1; 
                            if (s1Char && !s2Char) 
                                return 1; 
                        } 
                    }
                    else if (s1Digit && s2Digit)
                {
                    // Both positions start digit runs. CompareNum decides by numeric value and, on
                    // a tie, by leading zeros, and it leaves i1 and i2 on the last digit of each
                    // run.
                    result = CompareNum(s1, ref i1, s2, ref i2);
                    if (result != 0) 
                        return result; 
                }
                else
                {
                    // force digits to appear less than all other characters 
                    if (s1Digit) 
                        return -1; 
                    // After the first character, a digit sorts before any non-digit, e.g. "a1" <
                    // "a_".
                    if (s2Digit) 
                        return 1; 
                } 
                    i1++;
                    i2++;
                    if (i1 >= s1.Length && i2 >= s2.Length)
                {
                        return 0; 
                } 
                // Only one string is used up, and it sorts first, e.g. "pump" < "pumpA".
                if (i1 >= s1.Length)
                {
                        return -1; 
                    }
                    if (i2 >= s2.Length)
                    {
                        return 1; 
                    }
                }
        }
        #endregion

        #region CompareNum
        /// <summary>
        /// Compares the digit runs that start at i1 and i2. On return each index points to the last
        /// digit of its run, whatever the outcome.
        /// </summary>
        private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
        {
            int nzStart1 = i1, 
                nzStart2 = i2; // nz = non-zero 
            int end1 = i1, 
                end2 = i2;
            ScanNumEnd(s1, i1, ref end1, ref nzStart1); 
            ScanNumEnd(s2, i2, ref end2, ref nzStart2); 
            int start1 = i1; 
            i1 = end1 - 1; 
            int start2 = i2; 
            i2 = end2 - 1; 
            int nzLength1 = end1 - nzStart1; 
            int nzLength2 = end2 - nzStart2;
            // A run with more digits after its leading zeros is the larger number, e.g. "0100" (3
            // significant digits) > "99" (2).
            if (nzLength1 < nzLength2)
                return -1;
            else if (nzLength1 > nzLength2)
            {
                return 1;
            }
            else
            {
                // Equal significant lengths make character order match numeric order. When both
                // runs are all zeros, the loop does not run.
                for (int j1 = nzStart1, j2 = nzStart2; j1 <= i1; j1++, j2++)
                {
                    int diff = s1[j1].CompareTo(s2[j2]);
                    if (diff != 0)
                        return diff;
                }

                // At this point, the numeric portions of the strings were 
                // equal in magnitude, ignoring preceeding zeros. 
                // If compared as real numbers, we should return a 0 at this 
                // point; however, this test has the numbers with more zeros 
                // sorting before the numbers with less zeros. 
                // i.e.: car010 < car10 
                int c1 = end1 - start1;
                int c2 = end2 - start2;
                // The values tie, so the longer run (more leading zeros) returns -1; for example,
                // "000" against "0" gives c1 = 3 and c2 = 1.
                if (c1 == c2)
                    return 0;
                else if (c1 > c2)
                    return -1;
                else
                    return 1;
            }
        }
        #endregion

        #region ScanNumEnd

        /// <summary>
        /// Moves end from start to one past the last consecutive digit, and sets nzStart to the
        /// first non-zero digit, or to end when the run is all zeros. Example: "0070x" from 0 gives
        /// nzStart 2 and end 4.
        /// </summary>
        private static void ScanNumEnd(string s, int start, ref int end, ref int nzStart)
        {
            nzStart = start;
            end = start;
            bool countZeros = true;
            while (char.IsDigit(s, end))
            {
                if (countZeros && s[end].Equals('0'))
                    nzStart++;
                else
                    countZeros = false;
                end++;

                // The stop at the string's end is needed because char.IsDigit(s, end) throws
                // ArgumentOutOfRangeException when the index equals the length.
                if (end >= s.Length)
                { break; }
            }
        }
        #endregion
        #endregion
    }
}
