using NUnit.Framework;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.PumpWare.Lib.Knowledge;

namespace DRASATOR.DlStKit.PumpWare.Lib.Tests
{
	[TestFixture()]
	public class DiameterMapTest 
	{
		[SetUp()]
		public void Setup ()
		{
		}
		
		[Test, Description ("DiameterMapTest")]
		public void TestDiameterMapTest ()
		{
			DiameterTubes cTest= new DiameterTubes();
			// Relies on a fixed local path to the CSV file, so the test only runs where that file
			// exists.
			int LoadedNum = cTest.Load(@"C:\Users\devuser\Develop\Projects\DRASATOR.DlStKit\DRASATOR.DlStKit.Test\Devices\PumpMeter\InnerDiameterTubes.csv");
			Assert.Greater(LoadedNum,0);

			string IDiameter = cTest.GetInnerDiameter("PN040","DN0500");
			Assert.AreEqual("479.6",IDiameter);

			IDiameter = cTest.GetInnerDiameter("PN016","DN0010");
			Assert.AreEqual("13.2",IDiameter);

			IDiameter = cTest.GetInnerDiameter("PN046","DN0019");
			// An unknown pressure and diameter pair returns an empty string, not null.
			Assert.AreEqual("",IDiameter);

			cTest.Close();
		}
	}
}
