using System;
using NUnit.Framework;
using System.Collections.Generic;

namespace DRASATOR.DTM.PumpWare.NUnit
{
  public class FloatConversion
  {
    /// <summary>
    /// Worked cases: "1.234,5" has one of each and the comma comes last, so the comma is the
    /// decimal mark. "123,456,789" has two commas and no point, so the commas are group marks.
    /// "1,2345" has one lone comma and reads as 1.2345.
    /// </summary>
    public double ConvertNumber(string NAS)
    {
      double dRet = 0;
      int iPointCont = GetNumberOfChar(NAS, '.');
      int iComaCont = GetNumberOfChar(NAS, ',');
      switch (iPointCont)
      {
        case 0:
          switch (iComaCont)
          {
            case 0:
              break;
            case 1:
              NAS = ConvertCommaAsDecimal(NAS);
              break;
            default:
              NAS = ConvertPointAsDecimal(NAS);
              break;
          }
          break;
        case 1:
          switch (iComaCont)
          {
            case 0:
              NAS = ConvertPointAsDecimal(NAS);
              break;
            case 1:
              // When there is one of each character, the one that appears later is the decimal
              // mark.
              if (NAS.LastIndexOf(',') > NAS.LastIndexOf('.'))
                NAS = ConvertCommaAsDecimal(NAS);
              else
                NAS = ConvertPointAsDecimal(NAS);
              break;
            default:
              NAS = ConvertPointAsDecimal(NAS);
              break;
          }
          break;
        // Two or more points are taken as group marks, whatever the comma count.
        default:

          NAS = ConvertCommaAsDecimal(NAS);
          break;
      };
      // Cloning gives a writable copy, so the culture's own format is left unchanged.
      System.Globalization.NumberFormatInfo nfi = (System.Globalization.NumberFormatInfo)System.Globalization.CultureInfo.CurrentCulture.NumberFormat.Clone();
      nfi.NumberGroupSeparator = nfi.NumberDecimalSeparator == "," ? "." : ",";
      // This overload accepts an exponent and group marks, as in "1,2345e-1". An empty string
      // throws here; a null one already throws in GetNumberOfChar.
      dRet = Convert.ToDouble(NAS, nfi);
      return dRet;
    }


    /// <summary>
    /// Under a culture whose decimal mark is not a comma, this swaps commas and points using '_' as
    /// a placeholder, so "1.234,5" becomes "1,234.5".
    /// </summary>
    public string ConvertCommaAsDecimal(string NAS)
    {
      if (NAS != null && NAS.Length > 0)
      {
        if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ",")
        {
          NAS = NAS.Replace(',', '_');
          NAS = NAS.Replace('.', ',');
          NAS = NAS.Replace('_', '.');
        }
      }
      return NAS;
    }

    /// <summary>
    /// Mirror of ConvertCommaAsDecimal: swaps the marks when the culture's decimal mark is not a
    /// point.
    /// </summary>
    public string ConvertPointAsDecimal(string NAS)
    {
      if (NAS != null && NAS.Length > 0)
      {
        if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
        {
          NAS = NAS.Replace('.', '_');
          NAS = NAS.Replace(',', '.');
          NAS = NAS.Replace('_', ',');
        }
      }
      return NAS;
    }

    private int GetNumberOfChar(string S, char C)
    {
      int iRet = 0;
      foreach (char c in S)
      {
        if (c == C)
          iRet++;
      }
      return iRet;
    }



  }

  [TestFixture]
  public class NUTFloatConversion
  {
    [Test, Description("Test Conversion")]
    public void Test()
    {
      Dictionary<string, double> test = new Dictionary<string, double>();
      test.Add("1.2345", 1.2345);
      test.Add("1,2345", 1.2345);
      test.Add("1.234,5", 1234.5);
      test.Add("1,234.5", 1234.5);
      test.Add("123,456,789.01", 123456789.01);
      test.Add("123.456.789,01", 123456789.01);
      test.Add("1,2345e-1", 0.12345);
      test.Add("1.2345e-1", 0.12345);
      test.Add("1,2345E-1", 0.12345);
      test.Add("1.2345E-1", 0.12345);
      test.Add("123,456,789", 123456789);
      test.Add("123.456.789", 123456789);
      FloatConversion fc = new FloatConversion();
      foreach (KeyValuePair<string, double> kvp in test)
      {
        // This is an exact double comparison, and the input string is passed as the failure
        // message.
        Assert.AreEqual(kvp.Value, fc.ConvertNumber(kvp.Key), kvp.Key);
        System.Console.WriteLine("\"{0}\" -> {1}", kvp.Key, kvp.Value);
      }
    }
  }
}
