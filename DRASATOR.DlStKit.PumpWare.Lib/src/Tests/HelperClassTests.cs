/*
 * Runs NUnit tests on the ordering of DelimitedNumericVectorString values, built from
 * dash-separated number strings. Neither test asserts anything: both only print CompareTo results
 * or the sorted list to the console. They therefore pass unless an exception is thrown, and the
 * printed output has to be read by eye.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;

using DRASATOR.DlStKit.PumpWare.Lib.Helper;

namespace DRASATOR.DlStKit.PumpWare.Lib.Tests
{
    [TestFixture]
    public class HelperClassTests
    {
        /// <summary>
        /// Empty because each test builds its own values.
        /// </summary>
        [SetUp]
        public void Setup()
        {
        }

        [Test, Description("CompareMenuItems")]
        public void CompareMenuItems()
        {
            // X, Y and Z differ in length and in their second segment, so the pairs cover both a
            // prefix-length difference and a value difference.
            DelimitedNumericVectorString X = new DelimitedNumericVectorString("3-1");
            DelimitedNumericVectorString Y = new DelimitedNumericVectorString("3-3-4-5-6");
            DelimitedNumericVectorString Z = new DelimitedNumericVectorString("3-2-3");


            // Each pair is printed in both directions, so the output shows whether swapping the
            // operands flips the sign of the result.
            Console.WriteLine(X.StringContent + "/" + Y.StringContent + "=" + X.CompareTo(Y).ToString());
            Console.WriteLine(Y.StringContent + "/" + X.StringContent + "=" + Y.CompareTo(X).ToString());
            Console.WriteLine(Y.StringContent + "/" + Z.StringContent + "=" + Y.CompareTo(Z).ToString());
            Console.WriteLine(Z.StringContent + "/" + Y.StringContent + "=" + Z.CompareTo(Y).ToString());
            Console.WriteLine(X.StringContent + "/" + Z.StringContent + "=" + X.CompareTo(Z).ToString());
            Console.WriteLine(Z.StringContent + "/" + X.StringContent + "=" + Z.CompareTo(X).ToString());
        }

        /// <summary>
        /// Adds entries out of order, including the duplicate "3-5-16" and a mix of one- and
        /// two-digit last segments (9 to 13, 1 to 19), then sorts and prints them. The output thus
        /// shows how duplicates are placed and whether segments compare as numbers or as text.
        /// </summary>
        [Test, Description("CompareMenuItems2")]
        public void CompareMenuItems2()
        {
            List<DelimitedNumericVectorString> List = new List<DelimitedNumericVectorString>();
            List.Add(new DelimitedNumericVectorString("3-3-1"));
            List.Add(new DelimitedNumericVectorString("3-3-2"));
            List.Add(new DelimitedNumericVectorString("3-3-3"));
            List.Add(new DelimitedNumericVectorString("3-3-4"));
            List.Add(new DelimitedNumericVectorString("3-3-5"));
            List.Add(new DelimitedNumericVectorString("3-3-6"));
            List.Add(new DelimitedNumericVectorString("3-3-7"));
            List.Add(new DelimitedNumericVectorString("3-4-3-2"));
            List.Add(new DelimitedNumericVectorString("3-4-3-3"));
            List.Add(new DelimitedNumericVectorString("3-5-1"));
            List.Add(new DelimitedNumericVectorString("3-5-15"));
            List.Add(new DelimitedNumericVectorString("3-5-16"));
            List.Add(new DelimitedNumericVectorString("3-5-17"));

            List.Add(new DelimitedNumericVectorString("3-4-3-1"));
            List.Add(new DelimitedNumericVectorString("3-4-3-13"));
            List.Add(new DelimitedNumericVectorString("3-4-3-9"));
            List.Add(new DelimitedNumericVectorString("3-4-3-10"));
            List.Add(new DelimitedNumericVectorString("3-4-3-11"));
            List.Add(new DelimitedNumericVectorString("3-4-3-12"));
            List.Add(new DelimitedNumericVectorString("3-5-13"));
            List.Add(new DelimitedNumericVectorString("3-5-11"));
            List.Add(new DelimitedNumericVectorString("3-5-16"));
            List.Add(new DelimitedNumericVectorString("3-5-19"));
            List.Add(new DelimitedNumericVectorString("3-5-3-3"));

            List.Add(new DelimitedNumericVectorString("3-5-5-7-9-0"));
            List.Add(new DelimitedNumericVectorString("3-4-5-8-1"));
            List.Add(new DelimitedNumericVectorString("3-4-5-7-1"));

            // List.Sort without a comparer uses the element type's default comparison, so the
            // printed order comes from DelimitedNumericVectorString's own CompareTo.
            List.Sort();

            foreach (DelimitedNumericVectorString D in List)
            {
                Console.WriteLine(D.StringContent);
            }
        }
    }
}
