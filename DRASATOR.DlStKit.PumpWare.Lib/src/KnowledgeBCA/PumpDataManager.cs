/*
 * Reads pump data and motor power from an SQLite database file. Assign must run first: it stores
 * the file path and, only if the file exists, builds the connection string that every query uses.
 * GetCurves and GetMotorPower each open their own connection, run a parameterized query, and close
 * the connection before returning. GetCurves turns each result row into a PumpDataItem by handing
 * every column name and value to it as strings. getPumpRPM uses no database and maps a family and
 * operation mode to a fixed speed.
 */
using System;
using System.IO;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.BaseLib.Misc;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.DlStKit.PumpWare.Lib.Pumps;
using DRASATOR.DlStKit.PumpWare.Interfaces.Pumps;
using System.Data;
using System.Data.SQLite;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgeBCA
{
    /// <summary>
    /// Keeps only the path and connection string between calls; no connection stays open across
    /// methods.
    /// </summary>
    public class PumpDataManager : SimpleObjectFactoryUser
    {
        private string DBPath = "";
        private string ConnectionString = "";

        /// <summary>
        /// With a null factory the base class is left without one, and the logging calls below
        /// depend on it.
        /// </summary>
        public PumpDataManager(IObjectFactory iObjFactory)
        {
            if (iObjFactory != null)
            {
                setIObjectFactory(iObjFactory);
            }
        }

        /// <summary>
        /// Returns OK only when the file exists, otherwise E_Common. DBPath is overwritten either
        /// way, but ConnectionString changes only on success, so after a valid path A and then a
        /// missing path B, queries still go to A.
        /// </summary>
        public int Assign(string Path)
        {
            int Rc = CommonErrorCodes.E_Common;

            DBPath = Path;

            if (File.Exists(DBPath))
            {
                Rc = CommonErrorCodes.OK;
                ConnectionString = "Data Source=" + DBPath;

                _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "PumpDataManager.Assign: " + Path);
            }

            return Rc;
        }

        /// <summary>
        /// Every value that returns is OK, because an empty result throws instead of returning an
        /// error code.
        /// </summary>
        public int GetCurves(string Baureihe, string Groesse, string Stufen, string Drehzahl, out List<IPumpData> PumpItemList)
        {
            int Rc = CommonErrorCodes.E_Common;
            // The opening parenthesis after WHERE is closed at the end, after the optional speed
            // filter. For example, with Drehzahl "2900" the text ends "... AND (Stufen=@Stufen)
            // AND (Drehzahl=@Drehzahl));".
            string query = "SELECT * FROM Pumps WHERE ((Baureihe=@Baureihe) AND (Groesse=@Groesse) AND (Stufen=@Stufen)";

            // An empty Drehzahl matches every speed. A null Drehzahl is not equal to "", so the
            // filter and its parameter are still added.
            if (Drehzahl != "")
            {
                query += " AND (Drehzahl=@Drehzahl)";
            }
            query += ");";

            _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,"GetCurves: " + query);

            SQLiteConnection conn = new SQLiteConnection(ConnectionString);
            conn.Open();

            SQLiteCommand command = new SQLiteCommand(query, conn);
            command.Parameters.AddWithValue("@Baureihe", Baureihe);
            command.Parameters.AddWithValue("@Groesse", Groesse);
            command.Parameters.AddWithValue("@Stufen", Stufen);
            // The same test as above keeps the @Drehzahl parameter present exactly when the query
            // names it.
            if (Drehzahl != "")
            {
                command.Parameters.AddWithValue("@Drehzahl", Drehzahl);
            }
            SQLiteDataReader reader = command.ExecuteReader();

            // Number of columns in each row
            int colCount = reader.FieldCount;
            string singleData;

            List<double> FlowList = new List<double>();
            List<double> HeadList = new List<double>();
            List<double> PowerList = new List<double>();

            PumpItemList = new List<IPumpData>();

            // No matching rows is treated as an error: the reader and connection are closed and
            // then an exception is thrown.
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    IPumpData PumpData = new PumpDataItem();
                    for (int ind = 0; ind < colCount; ind++)
                    {
                        string columnName = reader.GetName(ind);
                        // Every column arrives as text. A database NULL becomes DBNull, whose
                        // ToString gives an empty string.
                        string columnValue = reader.GetValue(ind).ToString();
                        _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "columnName={0}, columnValue={1}", new object[] { columnName, columnValue });
                        // If the item does not implement ISetData, it is still added to the list,
                        // but with no values set.
                        ISetData ISetD = PumpData as ISetData;
                        if (ISetD != null)
                        {
                            ISetD.SetDataItem(columnName, columnValue);
                        }
                    }

                    PumpItemList.Add(PumpData);
                }

                Rc = CommonErrorCodes.OK;
                reader.Close();
                reader.Dispose();
            }
            else
            {
                reader.Close();
                reader.Dispose();
                conn.Close();
                conn.Dispose();
                throw new Exception("Es sind keine Daten in der Tabelle vorhanden");
            }

            conn.Close();
            conn.Dispose();

            return Rc;
        }

        /// <summary>
        /// Family is compared without regard to case, but OperationMode is compared exactly. For
        /// example, ("se.2", "VP") gives 3500, while ("SE.2", "vp") gives 2900.
        /// </summary>
        public int getPumpRPM(string Family, string OperationMode)
        {
            if ((Family.Equals("Hya-Eco", StringComparison.CurrentCultureIgnoreCase))
                || (Family.Equals("SE.2", StringComparison.CurrentCultureIgnoreCase))
                || (Family.Equals("Hya-Compact", StringComparison.CurrentCultureIgnoreCase)))
            {
                if (OperationMode == "VP")
                    return 3500;
            }

            return 2900;
        }

        /// <summary>
        /// Returns 0 when no row has the key. When several rows match, only the first row's P2 is
        /// used.
        /// </summary>
        public double GetMotorPower(string CSVKey)
        {
            double MotorPower = 0d;

            string query = "SELECT P2 FROM Pumps2Motors WHERE (Key=@Key);";

            _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,"GetMotorPower: " + query);

            SQLiteConnection conn = new SQLiteConnection(ConnectionString);
            conn.Open();

            SQLiteCommand command = new SQLiteCommand(query, conn);
            command.Parameters.AddWithValue("@Key", CSVKey);
            SQLiteDataReader reader = command.ExecuteReader();

            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    string singleData = reader.GetValue(0).ToString();
                    MotorPower = FloatConverter.ToDouble(singleData);
                    string typName = reader.GetDataTypeName(0);

                    break;
                }
            }

            reader.Close();
            reader.Dispose();
            conn.Close();
            conn.Dispose();

            _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "GetMotorPower({0}) returns {1} kW", new object[] { CSVKey, MotorPower });

            return MotorPower;
        }
    }
}
