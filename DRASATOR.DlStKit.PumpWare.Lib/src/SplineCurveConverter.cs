using System;

namespace DRASATOR.DlStKit.PumpWare.Lib
{
    /// <summary>
    /// Combination of the x- and y- position of a point.
    /// </summary>
    public class XYPair
    {
        /// <summary>
        /// The position in x-direction
        /// </summary>
        public double x = double.MinValue;
        /// <summary>
        /// The position in y-direction
        /// </summary>
        public double y = double.MinValue;
    }

    /// <summary>
    /// Converter for Curves, defined by point pairs
    /// </summary>
    public class SplineCurveConverter
    {
        /// <summary>
        /// Combination of the x- and y- position of a point.
        /// </summary>
        /// <param name="dblArrayX"></param>
        /// <param name="dblArrayY"></param>
        /// <returns></returns>
        public static XYPair[] CombineVectors(double[] dblArrayX, double[] dblArrayY)
        {
            // Returns null when the two arrays differ in length.
            XYPair[] RetVal = null;
            if (dblArrayX.Length == dblArrayY.Length)
            {
                RetVal = new XYPair[dblArrayY.Length];
                for (int i = 0; i < dblArrayY.Length; i++)
                {
                    RetVal[i] = new XYPair();
                    RetVal[i].x = dblArrayX[i];
                    RetVal[i].y = dblArrayY[i];
                }
            }
            return RetVal;
        }

        /// <summary>
        /// extract vectors
        /// </summary>
        /// <param name="xyPair"></param>
        /// <param name="bXValue"></param>
        /// <returns></returns>
        public static double[] GetFromPair(XYPair[] xyPair, bool bXValue)
        {
            double[] dbl = new double[xyPair.Length];
            for (int i = 0; i < xyPair.Length; i++)
            {
                if (bXValue)
                {
                    dbl[i] = xyPair[i].x;
                }
                else
                {
                    dbl[i] = xyPair[i].y;

                }
            }
            return dbl;
        }

        /// <summary>
        /// Different Convertation Types
        /// </summary>
        public enum SCConvType
        {
            /// <summary>
            /// Linear Method.
            /// </summary>
            linear = 0,
            /// <summary>
            /// Cubic Method.
            /// </summary>
            cubic = 1,
            /// <summary>
            /// Replacing excess curve vectors with the first and the last from the original curve vector.
            /// </summary>
            cheap = 2
        }

        /// <summary>
        /// Converts a curve vector to ... curve vector with less points.
        /// </summary>
        /// <param name="In">Array of x-y-pairs that is to be converted in Out</param>
        /// <param name="ConvType"></param>
        /// <param name="NoOfPoints"></param>
        /// <param name="Out">The converted curve</param>
        /// <returns>0 on success</returns>
        public static int Convert(XYPair[] In, SCConvType ConvType, int NoOfPoints, ref XYPair[] Out)
        {
            // Only cheap conversion does any work. Linear and cubic leave Out unchanged and still
            // return 0.
            int RetVal = 0;
            switch(ConvType)
            {
                case SCConvType.linear:
                    break;
                case SCConvType.cubic:
                    break;
                case SCConvType.cheap:
                    RetVal = Convert_Cheap(In, NoOfPoints, ref Out);
                    break;
            }
            return RetVal;
        }

        /// <summary>
        /// Converts a curve vector to ... curve vector with less points.
        /// </summary>
        /// <param name="In">Array of x-y-pairs that is to be converted in Out</param>
        /// <param name="NoOfPoints"></param>
        /// <param name="Out">The converted vector</param>
        /// <returns>0 on success</returns>
        public static int Convert_Cheap(XYPair[] In, int NoOfPoints, ref XYPair[] Out)
        {
            int RetVal = 0;

            // Anzahl der x- und Y- Werte
            int NoP = In.Length;


            // Wenn mehr Punkte in der Kurve sind als sie haben soll
            if (In.Length > NoOfPoints)
            {
                // wenn Out nicht initialisiert oder zu klein definiert ist, dann initialisieren
                if (Out == null || Out.Length != NoOfPoints)
                {
                    // A new Out is created only when its length does not match. A matching Out is
                    // overwritten in place.
                    Out = new XYPair[NoOfPoints];
                    for (int i = 0; i < NoOfPoints; i++)
                    {
                        Out[i] = new XYPair();
                    }
                }

                // wenn Out jetzt die richtige Länge hat
                if (Out != null && Out.Length == NoOfPoints)
                {
                    // Punkte übertragen
                    Out[NoOfPoints - 1] = In[NoP - 1];
                    // NoOfPoints needs to be at least 2 here, so that both end slots exist.
                    Out[NoOfPoints - 2] = In[NoP - 2];

                    for (int i = 0; i < NoOfPoints - 2; i++)
                    {
                        Out[i] = In[i];
                    }
                }

            }

            else if (In.Length <= NoOfPoints)
            {
                // With equal or fewer input points, Out becomes the same array as In, so later
                // changes to one show in the other.
                Out = In;
            }

            return RetVal;
        }

    }

}
