/*
 * Parses a semicolon-separated active-failures reply into a list of Failure objects with only Id
 * set. The first field is the count. The ids either follow as separate fields or sit
 * space-separated in the second field. The layout is chosen by comparing the number of fields
 * after the count with that count.
 */
using System;
using System.Collections.Generic;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpControl.Communication.DrasatorService.HighLevel
{
    public abstract class ActiveFailuresInitializer
    {
        public static List<Failure> InitActiveFailures(string responseFrameData)
        {
            List<Failure> activeFailures = new List<Failure>();

            string[] dataArray = responseFrameData.Split(';');

            // A non-numeric count makes Convert throw FormatException. A count of zero or less
            // returns an empty list.
            int numberOfActiveFailures = Convert.ToInt32(dataArray[0]);
            if (numberOfActiveFailures > 0)
            {
                // New MPC Version gives: 1; failureId; 
                int fieldCount = dataArray.Length - 1;
                // A trailing ';' leaves an empty last field, which is not counted. For example,
                // "2;5;9;" splits into four fields: fieldCount goes from 3 to 2, matches the
                // count, and ids 5 and 9 are read from separate fields.
                if (fieldCount > numberOfActiveFailures && string.IsNullOrWhiteSpace(dataArray[fieldCount]))
                {
                    fieldCount--;
                }
                // A reply such as "2;5 9" has fieldCount 1, which differs from 2, so both ids are
                // taken from the space-separated second field.
                if (fieldCount != numberOfActiveFailures)
                {
                    // Old MPC Version gives: 1; failureId1 failureId2 ...
                    string[] strFailureIdsArray = dataArray[1].Split(' ');
                    for (int i = 0; i < numberOfActiveFailures; i++)
                    {
                        activeFailures.Add(new Failure() { Id = Convert.ToInt32(strFailureIdsArray[i]) });
                    }
                }
                else
                {
                    for (int i = 1; i <= numberOfActiveFailures; i++)
                    {
                        activeFailures.Add(new Failure() { Id = Convert.ToInt32(dataArray[i]) });
                    }
                }
            }
            return activeFailures;
        }
    }
}
