using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using NUnit.Framework;

namespace DeviceDTMs.Tests
{
    /// <summary>
    /// A frame opens a DTM function by asking the DTM for the control's ProgId and creating the
    /// class that carries that [ProgId]; each DTM's Functions names its controls.
    /// </summary>
    public class FunctionControlTests
    {
        static readonly Type[] Dtms =
        {
            typeof(DRATEREX.MC15.DTM.DTM), typeof(DRASATOR.PMEZ.DTM.DTM), typeof(DRASATOR.LC.DTM.DTM),
            typeof(DRASATOR.BCA.DTM.DTM), typeof(DRASATOR.Cl80.DTM.DTM), typeof(DRASATOR.BCB.DTM.DTM),
            typeof(DRASATOR.LCB.DTM.DTM), typeof(DRASATOR.HA.DTM.DTM), typeof(DRASATOR.BCA15.DTM.DTM),
            typeof(DRASATOR.PD20E.DTM.DTM), typeof(DRASATOR.PM.DTM.DTM), typeof(DRASATOR.CL30.DTM.DTM),
            typeof(DRASATOR.IFSE.DTM.DTM), typeof(DRASATOR.CoESM.DTM.DTM),
        };

        [TestCaseSource(nameof(Dtms))]
        public void EveryControlTheFunctionsNameIsAControlClassOfTheDtm(Type dtm)
        {
            var assembly = dtm.Assembly;
            var functionsType = assembly.GetTypes().Single(t => typeof(DRASATOR.LevelControlLib.Parameter.Functions).IsAssignableFrom(t));
            // The ProgId getters return constants; the object needs no DTM behind it to answer them.
            var functions = FormatterServices.GetUninitializedObject(functionsType);
            foreach (var name in new[] { "OCXProgIdParameterDialog", "OCXDTM2PrintControl", "OCXEnhancedDTMGUI" })
            {
                var progId = (string)functionsType.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(functions);
                var control = assembly.GetTypes().SingleOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == progId);
                Assert.That(control, Is.Not.Null, $"{name} = {progId}");
                Assert.That(typeof(Control).IsAssignableFrom(control), control.FullName);
            }
        }
    }
}
