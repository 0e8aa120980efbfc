using System;
using System.Globalization;

namespace DRASATOR.VdmaImport.Infrastucture.Workers
{
  /// <summary>
  /// Both comma and period are accepted as the decimal separator; the last separator, or the single
  /// one, is taken as decimal.
  /// </summary>
  public class FloatConversion
  {
    /// <summary>
    /// Konvertierung eine Zeichketten in eine Gleitkommazahl, ungeachtet der Benutzersettings
    /// werden sowohl Komma als auch Punkt als Dezimalzeichen akzeptiert
    /// </summary>
    public static double ConvertNumber(string NAS)
    {
      int pointCharaktersCount = GetNumberOfChar(NAS, '.'); // Anzahl der Punkte
      int commaCharaktersCount = GetNumberOfChar(NAS, ',');// Anzahl der Kommata

      // Rules: one comma alone is decimal; one period alone is decimal; one of each, the later one
      // is decimal; two or more of a kind make that character the thousands separator, e.g.
      // "1.234.567,8" and "1,234,567.8".
      switch (pointCharaktersCount)
      {
        case 0: // kein Punkt als Dezimalzeichen
          {
            if (commaCharaktersCount == 0) // weder Punkt noch Komma als Dezimalzeichen
            { // nichts tun
            }
            else if (commaCharaktersCount == 1) // ein Komma als Dezimalzeichen
            { // als Punkt interpretieren
              NAS = ConvertCommaAsDecimal(NAS);
            }
            else // 2 oder Mehrere kommata als Dezimalzeichen
            { // als Punkte interpretieren
              NAS = ConvertPointAsDecimal(NAS);
            }
          }
          break;
        case 1: // ein Punkt als Dezimalzeichen
          {
            switch (commaCharaktersCount)
            {
              case 0: //kein Komma als Dezimalzeichen
                {
                  // als Punkt interpretieren
                  NAS = ConvertPointAsDecimal(NAS);
                }
                break;
              case 1: //ein Komma als Dezimalzeichen
                {
                  // Letzal Dezimalzeichen ist Zahlenkomma
                  if (NAS.LastIndexOf(',') > NAS.LastIndexOf('.'))
                  {
                    NAS = ConvertCommaAsDecimal(NAS);
                  }
                  else // Letzal Dezimalzeichen ist Zahlenpunkt
                  {
                    NAS = ConvertPointAsDecimal(NAS);
                  }

                }
                break;
              default: // 2 oder Mehrere kommata als Dezimalzeichen
                {
                  NAS = ConvertPointAsDecimal(NAS);
                }
                break;
            }
          }
          break;
        // Two or more periods make the comma the decimal separator, regardless of the comma count.
        default: // 2 oder Mehrere Punkte als Dezimalzeichen
          {
            NAS = ConvertCommaAsDecimal(NAS);
          }
          break;
      }

      // Throws FormatException if the swapped text is still not a number in the current culture.
      return Convert.ToDouble(NAS);
    }

    // Komma in Dezimalpunkt hin und zurück konvertieren. Z.B.: 1.234,5678 -> 1,234.5678 -> 1.234,5678
    private static string ConvertCommaAsDecimal(string NAS)
    {
      // Swaps comma and period through a placeholder so they don't overwrite each other, e.g.
      // "1.234,5" becomes "1,234.5" under a period-decimal culture. Skipped when the culture
      // already uses a comma.
      if (NAS != null && NAS.Length > 0
        && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ",")
      {
        NAS = NAS.Replace(',', '_');
        NAS = NAS.Replace('.', ',');
        NAS = NAS.Replace('_', '.');
      }
      return NAS;
    }

    // Punkt in Dezimalkomma hin und zurück konvertieren
    private static string ConvertPointAsDecimal(string NAS)
    {
      // Mirror of the method above, done only when the culture's decimal separator is not a
      // period.
      if (NAS != null && NAS.Length > 0
        && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
      {
        NAS = NAS.Replace('.', '_');
        NAS = NAS.Replace(',', '.');
        NAS = NAS.Replace('_', ',');
      }
      return NAS;
    }

    private static int GetNumberOfChar(string S, char C)
    {
      // Zählt wie oft der Buchstabe C in einer Zeichenfolge S vorkommt
      int result = 0;
      foreach (var element in S)
      {
        if (element == C) { result++; }
      }
      return result;
    }
  }
}
