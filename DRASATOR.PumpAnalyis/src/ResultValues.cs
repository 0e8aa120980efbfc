/*
 * Holds two string lists, Name and Value; the constructor creates both empty, and only the class
 * itself can replace them.
 */
using System.Collections.Generic;

namespace DRASATOR.PumpAnalyis
{
    public class ResultValues
    {
        public ResultValues()
        {
            Name = new List<string>();
            Value = new List<string>();
        }

        public List<string> Name { get; private set; }
        public List<string> Value { get; private set; }
    }
}
