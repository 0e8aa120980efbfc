using System;

using DRASATOR.DlStKit.BaseLib.Misc;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    /// <summary>
    /// Classe zum Lesen der Berechnung der FMax.
    /// </summary>
    public class PDFMax : SimpleObjectFactoryUser
    {
        /// <summary>
        /// Berechnung der FMax anhand der Nennleistung.
        /// </summary>
        /// <param name="dblFRated">Nennfrequenz</param>
        /// <param name="dblRatedPowerMotor">Leistung des Motors</param>
        /// <param name="dblPowerPoint">X-Wert des Pumpenkennfeldes</param>
        /// <returns></returns>
        public double CalculateFMax(double dblFRated, double dblRatedPowerMotor, double dblPowerPoint)
        {
            return dblFRated * Math.Pow((dblRatedPowerMotor / dblPowerPoint), (1.0 / 3.0));
        }
    }
}
