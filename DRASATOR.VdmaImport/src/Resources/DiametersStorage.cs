/*
 * Holds three diameter tables in meters, keyed first by "PN 16", "PN 25" or "PN 40" and then by
 * "DN 10" through "DN 500". Keys must match exactly, including the space, because the default
 * string comparer is used and an indexer lookup of a missing key throws KeyNotFoundException.
 * Diameters is a public mutable field filled once in the constructor.
 */
using System.Collections.Generic;
using DRASATOR.VdmaImport.Infrastucture.Entries;

namespace DRASATOR.VdmaImport.Resources
{
	public class DiametersStorage
	{
		public Dictionary<string, Dictionary<string, decimal>> Diameters;

		public DiametersStorage()
		{
			Diameters = new Dictionary<string, Dictionary<string, decimal>>();

			// DN list
			var pnDnDiameters = new Dictionary<string, decimal>
			{
				{"DN 10", 0.0132M},
				{"DN 15", 0.0173M},
				{"DN 20", 0.0223M},
				{"DN 25", 0.0285M},
				{"DN 32", 0.0372M},
				{"DN 40", 0.0431M},
				{"DN 50", 0.0545M},
				{"DN 65", 0.0703M},
				{"DN 80", 0.0825M},
				{"DN 100", 0.1071M},
				{"DN 125", 0.1317M},
				{"DN 150", 0.1593M},
				{"DN 200", 0.2065M},
				{"DN 250", 0.2604M},
				{"DN 300", 0.3097M},
				{"DN 350", 0.3396M},
				{"DN 400", 0.3904M},
				{"DN 450", 0.441M},
				{"DN 500", 0.492M},
			};
			// Identical to the PN 16 table up to DN 200. From DN 250 on, values are smaller, e.g.
			// 0.2588 here against 0.2604, except DN 350, which matches.
			var pn25DnDiameters = new Dictionary<string, decimal>
			{
				{"DN 10", 0.0132M},
				{"DN 15", 0.0173M},
				{"DN 20", 0.0223M},
				{"DN 25", 0.0285M},
				{"DN 32", 0.0372M},
				{"DN 40", 0.0431M},
				{"DN 50", 0.0545M},
				{"DN 65", 0.0703M},
				{"DN 80", 0.0825M},
				{"DN 100", 0.1071M},
				{"DN 125", 0.1317M},
				{"DN 150", 0.1593M},
				{"DN 200", 0.2065M},
				{"DN 250", 0.2588M},
				{"DN 300", 0.3079M},
				{"DN 350", 0.3396M},
				{"DN 400", 0.3888M},
				{"DN 450", 0.4394M},
				{"DN 500", 0.488M},
			};
			// Matches PN 25 up to DN 300 and is smaller from DN 350 on, e.g. 0.338 against 0.3396.
			var pn40DnDiameters = new Dictionary<string, decimal>
			{
				{"DN 10", 0.0132M},
				{"DN 15", 0.0173M},
				{"DN 20", 0.0223M},
				{"DN 25", 0.0285M},
				{"DN 32", 0.0372M},
				{"DN 40", 0.0431M},
				{"DN 50", 0.0545M},
				{"DN 65", 0.0703M},
				{"DN 80", 0.0825M},
				{"DN 100", 0.1071M},
				{"DN 125", 0.1317M},
				{"DN 150", 0.1593M},
				{"DN 200", 0.2065M},
				{"DN 250", 0.2588M},
				{"DN 300", 0.3079M},
				{"DN 350", 0.338M},
				{"DN 400", 0.3844M},
				{"DN 450", 0.432M},
				{"DN 500", 0.4796M},
			};

			//Diameters are provided in meters
			Diameters.Add("PN 16", pnDnDiameters);
			Diameters.Add("PN 25", pn25DnDiameters);
			Diameters.Add("PN 40", pn40DnDiameters);
		}
	}
}
