using System;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    /// <summary>
    /// Klasse berechnet Spline 3. Grades mit StützStellen in X & Y
    /// </summary>
    public class PDSpline
    {
        //--------------------------------------------------

        #region Variables

        public double[] X = null;
        public double[] Y = null;
        public double[] A = null;
        public double[] B = null;
        public double[] C = null;

        public int nPoints = 0;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Konstruktor Klasse PDspline
        /// </summary>
        /// <param name="nPoints"></param>
        public PDSpline(int nPoints)
        {
            // X must be strictly ascending before Calculate and f are used, because f and f1 walk
            // forward to the first X above x.
            this.X = new double[nPoints];
            this.Y = new double[nPoints];

            // A, B and C hold the cubic, square and linear coefficients of each interval. They are
            // measured from the left support point X[i].
            this.A = new double[nPoints];
            this.B = new double[nPoints];
            this.C = new double[nPoints];

            this.nPoints = nPoints;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Berechnen einer Funktion, basierend auf einer Sammlung von Punkten
        /// </summary>
        /// <param name="x">X Position der zu bestimmenden Funktion</param>
        /// <param name="result">Ergebnis der Funktion an der Stelle x</param>
        /// <returns></returns>
        public bool f(double x, ref double result)
        {
            bool retVal = true;
            result = 0;

            int i = 0;

            // Untergrenze: 
            // Wird außerhalb des Definitionsbereichs der Funktion ein Wert angezeigt dann soll er berechnet werden: 
            // Einfache Tangente gezogen von den StützStelle. Nicht mehr die Spline Funktion
            if (x < X[0]) //target point < datatable's min point
            {
                double tx = 0;
                this.f1(X[0], ref tx);
                result = Y[0] + tx * (x - X[0]);
                retVal = false;
            }
            //Obergrenze:
            else if (x > X[nPoints - 1]) //target point > datatable's max point
            {
                double tx = 0;
                this.f1(X[nPoints - 1], ref tx);
                result = Y[nPoints - 1] + tx * (x - X[nPoints - 1]);
                retVal = false;
            }
            // im Bereich 
            else
            {
                // This search assumes Calculate has already filled A, B and C.
                while (X[i + 1] < x)
                {
                    i++; // find the interval we want
                }

                // nun wird die Spline Funktion ausgewertet
                x = x - X[i];
                result = A[i] * Math.Pow(x, 3) + B[i] * Math.Pow(x, 2) + C[i] * x + Y[i];
            }
            return retVal;
        }

        /// <summary>
        /// Berechnung der Kurve für den Spline
        /// </summary>
        /// <returns></returns>
        public bool Calculate()
        {
            bool retVal = true;

            //------------- wenn nur 2 Punkte vorhanden -> einfache Ecke
            if (nPoints == 2)
            {
                A[0] = 0;
                B[0] = 0;
                C[0] = (Y[1] - Y[0]) / (X[1] - X[0]);
            }
            // Berechnung für 3 und mehr Punkte
            else if (nPoints >= 3)
            {
                int i; // Laufvariable
                // v[i] holds the slope of the segment from point i-2 to point i-1. It is offset by
                // two so that indices 0, 1, nPoints+1 and nPoints+2 can hold extrapolated end
                // slopes.
                double[] v = new double[2 * nPoints + 5];
                double[] w = new double[v.Length + (nPoints + 3)];

                for (i = 2; i <= nPoints; i++)
                {
                    if (X[i - 1] - X[i - 2] != 0)
                    {
                        v[i] = (Y[i - 1] - Y[i - 2]) / (X[i - 1] - X[i - 2]);
                    }
                    else
                    {
                        v[i] = 0;
                    }
                }

                // Each end is extended linearly by two slopes, so every point has two neighbours
                // on both sides for the weighting.
                v[0] = 3 * v[2] - 2 * v[3];
                v[1] = 2 * v[2] - v[3];
                v[nPoints + 1] = 2 * v[nPoints] - v[nPoints - 1];
                v[nPoints + 2] = 3 * v[nPoints] - 2 * v[nPoints - 1];

                // w holds the absolute change between neighbouring slopes and serves as the weight
                // in the tangent estimate.
                for (i = 0; i <= nPoints + 1; i++)
                {
                    w[i] = Math.Abs(v[i + 1] - v[i]);
                }

                // C[i] becomes the tangent at point i, a weighted mean of the slopes left and
                // right of it. The zero-weight branches avoid dividing by zero.
                for (i = 0; i < nPoints; i++)
                {
                    if (w[i + 1] == 0)
                    {
                        C[i] = v[i + 1];
                    }
                    else if (w[i] == 0)
                    {
                        if (w[i + 2] == 0)
                        {
                            C[i] = 0.5 * (v[i + 1] + v[i + 2]);
                        }
                        else
                        {
                            C[i] = v[i + 1];
                        }
                    }
                    else if (w[i + 2] == 0)
                    {
                        C[i] = v[i + 2];
                    }
                    else
                    {
                        C[i] = (w[i + 2] * v[i + 1] + w[i] * v[i + 2]) / (w[i + 2] + w[i]);
                    }
                }

                // B and A are chosen so that each cubic passes through both ends of its interval
                // and meets the tangents C[i] and C[i+1]. Duplicate X values get zero coefficients
                // instead of a division by zero.
                for (i = 0; i < nPoints - 1; i++)
                {
                    if (X[i + 1] - X[i] != 0)
                    {
                        B[i] = ((3 * v[i + 2] - 2 * C[i] - C[i + 1]) / (X[i + 1] - X[i]));
                    }
                    else
                    {
                        B[i] = 0;
                    }
                    if ((X[i + 1] - X[i])*(X[i + 1] - X[i]) != 0)
                    {
                        A[i] = (C[i] + C[i + 1] - 2 * v[i + 2]) / ((X[i + 1] - X[i])*(X[i + 1] - X[i]));
                    }
                    else
                    {
                        A[i] = 0;
                    }

                }

            }
            return retVal;
        }

        /// <summary>
        /// Berechnen ersten Ableitung einer Funktion, basierend auf einer Sammlung von Punkten
        /// </summary>
        /// <param name="x"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool f1(double x, ref double result)
        {
            result = 0;

            int i = 0;

            while (X[i + 1] < x)
            {
                i++; // find the interval we want
            }

            x = x - X[i];
            result = 3 * A[i] * Math.Pow(x, 2) + 2 * B[i] * Math.Pow(x, 1) + C[i];
            return (x >= 0);
        }

        #endregion Methods
    }
}
