/*
 * Wraps one OLE DB connection to a Jet database file and runs SQL text against it, logging
 * outcomes through the monitors inherited from SimpleObjectFactoryUser. connect opens the
 * connection and sets the flag that disconnect checks. executeQuery and ExecuteNonQuery use
 * whatever connection is current; after logging a failure they return a null reader or -1. Logging
 * uses the monitor fields that setIObjectFactory fills in.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.DlStKit.BaseLib.Misc;


namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    public class OLEDB : SimpleObjectFactoryUser
    {
        /// <summary>
        /// Replaced on each connect. disconnect closes it only when bConnected is set.
        /// </summary>
        protected System.Data.OleDb.OleDbConnection connection = null;
        protected bool bConnected = false;

        protected string dbname = "";
        /// <summary>
        /// Kept between calls: the one-argument connect uses whatever password an earlier
        /// two-argument call stored.
        /// </summary>
        protected string password = "";

        /// <summary>
        /// Stores the password first so the one-argument overload builds it into the connection
        /// string.
        /// </summary>
        public int connect(string dbname, string password)
        {
            this.password = password;
            return connect(dbname);
        }

        public int connect(string dbname)
        {
            // -1 signals failure and 0 success; the exception itself goes to the log.
            int iRet = -1;
            try
            {
                this.dbname = dbname;
                // mit Kennwort
                string strConnection = string.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0}; Persist Security Info=True;Jet OLEDB:Database Password={1}", dbname, password);
                if (password == "")
                {
                    string.Format("Provider=Microsoft.Jet.OLEDB.4.0; Data Source={0};", dbname);
                }
                connection = new System.Data.OleDb.OleDbConnection(strConnection);
                // Open throws for a missing file, for example. The catch then leaves bConnected
                // false and the method returns -1.
                connection.Open();
                bConnected = true;
                iRet = 0;
            }
            catch (System.Exception ex)
            {
                bConnected = false;
                _ILogMonitor2.LogException(this.ToString(), ex);
            }
            return iRet;
        }

        public int disconnect()
        {
            int iRet = -1;
            // Calling it twice, or without a successful connect, returns -1 and changes nothing.
            if (bConnected)
            {
                connection.Close();
                bConnected = false;
                iRet = 0;
            }
            return iRet;
        }

        public System.Data.OleDb.OleDbDataReader executeQuery(string QueryString)
        {
            // 1.) create command
            System.Data.OleDb.OleDbCommand com = new System.Data.OleDb.OleDbCommand(QueryString, connection);
            // 2.) execute command, 
            System.Data.OleDb.OleDbDataReader reader = null;
            try
            {
                // The reader stays open on the connection and is left to the caller to close. On
                // failure null is returned, so callers have to check for it.
                reader = com.ExecuteReader();
                string s = string.Format("executeQuery: <{0}> has rows={1}\r\n", QueryString, reader.HasRows.ToString());
                _ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, s, null, LogTarget.ILMT_Default);
            }

            catch (System.Exception ex)
            {
                // On failure the exception message is logged and reader stays null.
                _ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "OleDb.executeQuery failed with\r\n{0}\r\n", new object[] { ex.Message }, LogTarget.ILMT_Default);
            }
            return reader;
        }

        /// <summary>
        /// Returns -1, as connect does, when the statement failed, and not 0 like no affected rows.
        /// </summary>
        public int ExecuteNonQuery(string QueryString)
        {
            // 1.) create command
            System.Data.OleDb.OleDbCommand com = new System.Data.OleDb.OleDbCommand(QueryString, connection);
            // 2.) execute command, 
            // return rows affected:
            int iRowsAffected = -1;
            try
            {
                // Gives the affected row count for INSERT, UPDATE and DELETE statements.
                iRowsAffected = com.ExecuteNonQuery();
                string s = string.Format("executeNonQuery: <{0}> has affected rows={1}\r\n", QueryString, iRowsAffected);
                _ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, s, null, LogTarget.ILMT_Default);
            }

            catch (System.Exception ex)
            {
                _ILogMonitor.AddLogEntry(LogFilter.ILMF_Info, "OleDb.ExecuteNonQuery <{1}> failed with\r\n{0}\r\n", new object[] { ex.Message, QueryString }, LogTarget.ILMT_Default);
            }
            return iRowsAffected;
        }
    }
}
