/*
 * NUnit test that loads InnerDiameterTubes.csv into a DiameterTubes instance, checks that rows
 * were read, and checks that lookups by PN and DN key return the expected inner diameter strings.
 */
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
			// The CSV file is test data copied beside the test assembly.
			int LoadedNum = cTest.Load(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "InnerDiameterTubes.csv"));
			Assert.Greater(LoadedNum,0);

			string IDiameter = cTest.GetInnerDiameter("PN040","DN0500");
			Assert.AreEqual("479.6",IDiameter);

			IDiameter = cTest.GetInnerDiameter("PN016","DN0010");
			Assert.AreEqual("13.2",IDiameter);

			// The expected result for this pair is an empty string, not null.
			IDiameter = cTest.GetInnerDiameter("PN046","DN0019");
			Assert.AreEqual("",IDiameter);

			cTest.Close();
		}
	}
}
