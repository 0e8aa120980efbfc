/*
 * Unit checks for the pump calculation library, run on small fixed inputs against hand-derived
 * numbers. The cases cover power polygons from head and power curves, affinity-law conversion, the
 * slip-corrected head curve and type code parsing. They also cover drive ident numbers stored in
 * the parameter handler and looked up in a drive list file, standard motor power steps, comparison
 * of dotted number vectors, trace step lookup and log filter masking. The drive list case writes a
 * temporary semicolon-separated file and points the handler at it through the application config
 * source.
 */
using NUnit.Framework;
using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.BaseLib.Factories;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.BaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.PumpWare.Interfaces.PowerPolygon;
using DRASATOR.DlStKit.PumpWare.Lib.Helper;
using DRASATOR.DlStKit.PumpWare.Lib.Knowledge;
using DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD;
using DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon;
using DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST;
using DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge;
using DRASATOR.DlStKit.PumpWare.Lib.SAP;
using CT = DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge.DRASATORHeadCurveCorrector.ConvertionType;

namespace PumpWare.Tests
{
    [TestFixture]
    public class PumpWareTests
    {
        [Test]
        public void PowerPolygonFromArraysGivesTheLimits()
        {
            // 7-point curve at 2900 1/min (50 Hz), peak power 3.6 kW -> 4 kW standard motor
            Control2Results input = new Control2Results();
            input.Q = new double[] { 0, 10, 20, 30, 40, 50, 60 };
            input.H = new double[] { 50, 49, 47, 44, 40, 35, 29 };
            input.P = new double[] { 1.2, 1.7, 2.2, 2.6, 3.0, 3.3, 3.6 };
            double[] v = new PowerPolygon().FromArrays(input).PowerPolygonValues;

            // Of the eleven values, the first five are checked exactly, the next two only for
            // sign, and the last four against the motor power.
            Assert.AreEqual(11, v.Length);
            Assert.AreEqual(new double[] { 1, 1, 50, 48.5, 30 }, new double[] { v[0], v[1], v[2], v[3], v[4] });
            Assert.Greater(v[5], 0);
            Assert.Greater(v[6], 0);
            // linear polygon: 0.9, 0.5, 0.15 and 0.05 of the motor power
            Assert.AreEqual(3.6, v[7], 1e-9);
            Assert.AreEqual(2.0, v[8], 1e-9);
            Assert.AreEqual(0.6, v[9], 1e-9);
            Assert.AreEqual(0.2, v[10], 1e-9);
        }

        [Test]
        public void PowerPolygonOfA60HzPumpSwitchesAtTheSameFrequenciesInBothPolygons()
        {
            // 3500 1/min: a 2-pole pump on 60 Hz, switched on at 58 Hz and off at 36 Hz
            PPPoint[] cubic, linear;
            // The arrays are the same curve as in the previous test; only the speed differs, which
            // moves the switching frequencies.
            ReturnValue rc = new PowerPolygonCalculator().Calculate(4, 3500,
                new double[] { 0, 10, 20, 30, 40, 50, 60 }, new double[] { 50, 49, 47, 44, 40, 35, 29 },
                new double[] { 1.2, 1.7, 2.2, 2.6, 3.0, 3.3, 3.6 }, out cubic, out linear);

            Assert.AreEqual(ReturnValue.OK, rc);
            Assert.AreEqual(new double[] { 58, 36 }, new double[] { cubic[0].f, cubic[1].f });
            // The linear polygon has each of the cubic polygon's two frequencies twice, so both
            // polygons switch at 58 Hz and 36 Hz.
            Assert.AreEqual(new double[] { 58, 58, 36, 36 }, new double[] { linear[0].f, linear[1].f, linear[2].f, linear[3].f });
        }

        [Test]
        public void AffinityLawsMovePointsToTheMotorSpeed()
        {
            // Going from 2900 to 1450 1/min gives a ratio of 0.5: flow scales with it (10 × 0.5 =
            // 5), head with its square (10 × 0.25 = 2.5) and power with its cube (10 × 0.125 =
            // 1.25).
            Assert.AreEqual(5.0, DRASATORHeadCurveCorrector.ConvertPointValue(CT.FlowRate, 10, 1450, 2900), 1e-9);
            Assert.AreEqual(2.5, DRASATORHeadCurveCorrector.ConvertPointValue(CT.Head, 10, 1450, 2900), 1e-9);
            Assert.AreEqual(1.25, DRASATORHeadCurveCorrector.ConvertPointValue(CT.Power, 10, 1450, 2900), 1e-9);
        }

        [Test]
        public void HeadCurveCorrectorRunsEachPointAtItsLoadSpeed()
        {
            DRASATORHeadCurveCorrector cc = Corrector(4.0);
            // A return value of 0 together with an empty message list marks a successful
            // correction.
            Assert.AreEqual(0, cc.calculateCurves());
            CollectionAssert.IsEmpty(cc.ErrorMessages);
            // without load the motor runs at its synchronous speed 1500
            Assert.AreEqual(1500, cc.nAggr[0], 1e-6);
            for (int i = 0; i < 3; i++)
            {
                // The ratio is taken against 1450, the speed at which the curve data was given.
                double r = cc.nAggr[i] / 1450;
                // slip grows linearly with the load: 50 1/min at the rated 4 kW
                Assert.AreEqual(1500 - 12.5 * cc.pAggr[i], cc.nAggr[i], 1e-6);
                // Each point is moved by the affinity laws to the speed its own load gives: flow
                // by r, head by r², power by r³.
                Assert.AreEqual(cc.qOrg[i] * r, cc.getValue(CT.FlowRate, i), 1e-9);
                Assert.AreEqual(cc.hOrg[i] * r * r, cc.getValue(CT.Head, i), 1e-9);
                Assert.AreEqual(cc.pOrg[i] * r * r * r, cc.getValue(CT.Power, i), 1e-9);
            }
            Assert.Less(cc.getErrGain(), cc.maxErrGain);
            Assert.IsFalse(cc.bFlatCurve);
        }

        [Test]
        public void HeadCurveCorrectorRejectsAnOverloadedMotor()
        {
            DRASATORHeadCurveCorrector cc = Corrector(2.0);
            // The curve's last point needs 2.5 kW at 1450 1/min, more than the 2 kW rating; the
            // corrector answers -1 and gives exactly one message.
            Assert.AreEqual(-1, cc.calculateCurves());
            Assert.AreEqual(1, cc.ErrorMessages.Count);
        }

        private static DRASATORHeadCurveCorrector Corrector(double pMotN)
        {
            DRASATORHeadCurveCorrector cc = new DRASATORHeadCurveCorrector();
            cc.fN = 50;
            cc.nMotN = 1450;
            cc.npPN = 1450;
            cc.pMotN = pMotN;
            // Init sizes the corrector for three points before setValue fills indices 0 to 2.
            cc.Init(3);
            // Values go in as text with comma decimals (18,5 is 18.5), and the expected speeds and
            // ratios above rely on them being read that way.
            string[] q = { "0", "10", "20" }, h = { "20", "18,5", "15" }, p = { "0", "1,5", "2,5" };
            for (int i = 0; i < 3; i++)
            {
                cc.setValue(CT.FlowRate, i, q[i]);
                cc.setValue(CT.Head, i, h[i]);
                cc.setValue(CT.Power, i, p[i]);
            }
            return cc;
        }

        [Test]
        public void TypeCodeGivesPowerPolesAndValidity()
        {
            // GetLeistung takes the size by reference, and the test does not check the value
            // written into it.
            int size = 0;
            Assert.AreEqual("22", PDTypeCode.GetLeistung("5022K00AH0SE4", ref size));
            Assert.AreEqual(4, PDTypeCode.GetPolzahl("5022K00AH0SE4"));
            // class letter L is one standard motor size above the K value
            Assert.AreEqual(30, double.Parse(PDTypeCode.GetMotorPower("5022L00AH0SE4"), System.Globalization.CultureInfo.InvariantCulture));
            // This code lacks the final character of the 13-character codes above and is rejected
            // as invalid.
            Assert.IsFalse(new PDTypeCode("").IsValid("5022K00AH0SE"));
        }

        [Test]
        public void WritingTheFirstDriveIdentNumberSucceeds()
        {
            SimpleParameterHandler ph = new SimpleParameterHandler(null);
            // The registered client is the identity under which the parameter writes below are
            // made.
            IParameterHandlerClient client = ph.Register(ParameterHandlerClientType.PHC_Application, null);

            // Index 0 selects the first drive, and 0 is the success result; the value is then read
            // back from the database source.
            Assert.AreEqual(0, SAPDriveAndMotorManager.SetCurrentDriveIdentNumber("01234567", 0, ph, client));
            Assert.AreEqual("01234567", ph.GetParam(SAPDriveAndMotorManager.Drive1_IdentNumberToken2, "", ParameterSource.PS_Database));
        }

        [Test]
        public void DriveIdentNumberMissingFromTheDriveListGivesNoDriveType()
        {
            SimpleObjectFactory f = new SimpleObjectFactory();
            IParameterHandler2 ph = (IParameterHandler2)f.getObject("IParameterHandler2");
            IParameterHandlerClient client = ph.Register(ParameterHandlerClientType.PHC_Application, null);
            string file = System.IO.Path.GetTempFileName();
            // The file has a header row, then one drive row whose last column holds the type code.
            System.IO.File.WriteAllText(file, "Material;Materialkurztext;Werk;Abmessung\n01234567;Pump Drive;1150;5022K00AH0SE4\n");
            ph.SetParam(client, SAPDriveAndMotorManager.StrToken_DriveListFileName, file, ParameterSource.PS_AppConfig);
            SAPDriveAndMotorManager m = new SAPDriveAndMotorManager(f);

            // The drive type is found by the current ident number: 01234567 matches the row and
            // gives the power 22 from its type code, while 07654321 matches no row and gives null.
            SAPDriveAndMotorManager.SetCurrentDriveIdentNumber("01234567", 0, ph, client);
            Assert.AreEqual("22", m.GetCurrentDriveType(0).Leistung);
            SAPDriveAndMotorManager.SetCurrentDriveIdentNumber("07654321", 0, ph, client);
            Assert.IsNull(m.GetCurrentDriveType(0));
            System.IO.File.Delete(file);
        }

        [Test]
        public void MissingPressureSensorMapFileFailsTheLoad()
        {
            // Assert.Catch also accepts exceptions derived from IOException, such as a
            // missing-file exception.
            Assert.Catch<System.IO.IOException>(() => PumpSizePressureSensorMap.LoadCSV("NoSuchPressureSensorMap.csv", null, ';', true, true));
        }

        [Test]
        public void StandardMotorPowerSteps()
        {
            // A value between steps moves to its neighbour in the given direction (1.2 gives 1.5
            // up and 1.1 down); a value on a step moves off it (4 gives 5.5 up and 3 down).
            Assert.AreEqual(1.5, Motor.GetStandardMotorPowerValue("1.2", 1));
            Assert.AreEqual(1.1, Motor.GetStandardMotorPowerValue("1.2", -1));
            Assert.AreEqual(5.5, Motor.GetStandardMotorPowerValue("4", 1));
            Assert.AreEqual(3, Motor.GetStandardMotorPowerValue("4", -1));
            Assert.AreEqual(45, Motor.GetStandardMotorPowerValue("37", 3));
        }

        [Test]
        public void ShorterVectorRanksByLengthCompare()
        {
            DelimitedNumericVectorString v = new DelimitedNumericVectorString("1.2.3");
            v.LengthCompare = DelimitedNumericVectorString.LengthComparing.ShorterIsSmaller;
            // 1.2.3 and 1.2 agree on their common part, so only the length setting decides: the
            // longer vector ranks greater when shorter is smaller, and lower when shorter is
            // greater.
            Assert.AreEqual(1, v.CompareTo("1.2"));
            v.LengthCompare = DelimitedNumericVectorString.LengthComparing.ShorterIsGreater;
            Assert.AreEqual(-1, v.CompareTo("1.2"));
        }

        [Test]
        public void FixedMiscStepIsNotTakenForAnOrdinaryStep80()
        {
            TraceStatusMonitor monitor = new TraceStatusMonitor();
            // An ordinary step 80 is added before the fixed one, and the lookup by the fixed id
            // must still return the fixed step.
            monitor.addStep(80, "ordinary step", null);
            monitor.addStep((int)FixedStep.MiscSteps, "misc steps", null);

            TraceStepInfoAttribute info = null;
            // The lookup returns 0 when it finds the step and fills the info through the reference
            // parameter.
            Assert.AreEqual(0, monitor.getStepInfoByID((int)FixedStep.MiscSteps, ref info));
            Assert.AreEqual("misc steps", info.MainText);
        }

        [Test]
        public void ReportFlagKeepsTheMessagesComponent()
        {
            LogFilter filter = LogFilter.ILMF_Testing | LogFilter.ILMF_Report;
            // Masking with the component filter removes the report flag and leaves only the
            // component bit.
            Assert.AreEqual(LogFilter.ILMF_Testing, filter & LogFilter.ILMF_ComponentFilter);
        }
    }
}
