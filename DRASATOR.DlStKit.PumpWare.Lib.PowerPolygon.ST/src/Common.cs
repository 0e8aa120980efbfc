using System;

namespace DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST
{
    /// <summary>
    /// Professional Polygon Input Class
    /// </summary>
    public class Control1Results
    {
        /// <summary>
        /// All selection fields are strings and default to empty, so an unset field reaches the
        /// curve lookup as an empty string rather than null.
        /// </summary>
        private String mcountry = "";

        public String country
        {
            get { return mcountry; }
            set { mcountry = value; }
        }

        /// <summary>
        /// The pump count is kept as text and is not read by the polygon calculation.
        /// </summary>
        private String mNumberPumps = "";
        public String numberPumps
        {
            get { return mNumberPumps; }
            set { mNumberPumps = value; }
        }

        private String mProductFamily = "";
        public String productFamily
        {
            get { return mProductFamily; }
            set { mProductFamily = value; }
        }

        private String mVersion = "";
        public String version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        private String mSeries = "";
        public String series
        {
            get { return mSeries; }
            set { mSeries = value; }
        }

        private String mSize = "";
        public String size
        {
            get { return mSize; }
            set { mSize = value; }
        }

        private String mStages = "";
        public String stages
        {
            get { return mStages; }
            set { mStages = value; }
        }
    }

    /// <summary>
    /// Input class from CostSaver or directly by selection programm
    /// </summary>
    public class Control2Results
    {
        /// <summary>
        /// P, Q and H are taken as parallel arrays describing one pump curve; P also sets the motor
        /// power in FromArrays when no motor power is supplied.
        /// </summary>
        public double[] P;
        public double[] Q;
        public double[] H;
    }

    /// <summary>
    /// Input class from a selection program , because calculate the right motor power an Rated Speed 
    /// of Pump Operation
    /// </summary>
    public class Control2Results2 : Control2Results
    {
        /// <summary>
        /// When present, MotorPower and RatedSpeedPump replace the standard motor value and the
        /// 2900 rpm default in FromArrays.
        /// </summary>
        public double MotorPower;
        public double RatedSpeedPump;
    }

    /// <summary>
    /// result values for CostSaver
    /// </summary>
    public class ParamValues
    {
        /// <summary>
        /// Holds eleven values on success; FromDatabase leaves it empty when no curves are found or
        /// an exception is caught.
        /// </summary>
        public double[] PowerPolygonValues;
    }
}
