using System.IO;
using System.Linq;
using DRASATOR.PowerPolygon;
using NUnit.Framework;

namespace Views.Tests
{
    [TestFixture]
    public class PowerPolygonTests
    {
        [Test]
        public void ChoicesCascadeThroughTheBuiltDatabase()
        {
            string db = Path.Combine(Path.GetDirectoryName(typeof(DbDataProviderSQLLite).Assembly.Location), "PowerPolygon", "EnerCo.sqlite");
            var data = new DbDataProviderSQLLite(db);

            Assert.AreEqual(new[] { "France", "Germany", "United Kingdom" }, data.GetCountries().Select(c => c.Name).ToArray());
            Assert.AreEqual(2, data.GetProductFamiliesPerCountry(1).Count);
            Assert.AreEqual(1L, data.GetProductFamiliesPerCountryByVersionFilter(1, "mode_vp"));
            Assert.IsNull(data.GetProductFamiliesPerCountryByVersionFilter(2, "CECSP"));
            Assert.AreEqual(new[] { "VP", "FP" }, data.GetVersionOfProductfamily(1).Select(v => v.Designation).ToArray());
            Assert.AreEqual(new long[] { 5, 10 }, data.GetPumpsizes(1, 1).Select(s => s.Pumpsize).ToArray());
            Assert.AreEqual(new[] { "3", "4" }, data.GetNumberStages(1, 5).Select(s => s.NumberStages).ToArray());
        }
    }
}
