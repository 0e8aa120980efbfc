/*
 * Reads pump product configuration from a SQLite database file: countries, product families per
 * country, versions, pump counts, pump series, pump sizes and stage counts. Each list query builds
 * its SQL text and hands it to GetAllRowsOfTable, which opens a fresh connection, reads every row
 * and copies each column onto the same-named property of a new T by reflection.
 * GetProductFamiliesPerCountryByVersionFilter instead runs its own command and returns a single
 * scalar. No connection is kept between calls; the only shared state is the connection string set
 * in the constructor.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using DRASATOR.PowerPolygon.DataClasses;

namespace DRASATOR.PowerPolygon {

    public class DbDataProviderSQLLite {

        #region Constuctor
        /// <summary>
        /// The argument is used as-is as the data source, e.g. "pp.db" gives "Data Source=pp.db".
        /// </summary>
        public DbDataProviderSQLLite(string FullPathWithFile) {
          connStr = "Data Source=" + FullPathWithFile;
        }
        #endregion Constructor

        #region private Fields
        /// <summary>
        /// Stays empty until the constructor sets it; every query opens its own connection with it.
        /// </summary>
        private string connStr = "";
        #endregion private Fields

        #region Public Methods

        public List<DataDefCountry> GetCountries() {
            // Sorted by the name column, so the list comes back alphabetical under SQLite's
            // default collation.
            string sql = "SELECT * FROM country ORDER BY name;";
        return GetAllRowsOfTable<DataDefCountry>(sql);
        }

        /// <summary>
        /// Get all products of a single country
        /// </summary>
        /// <param name="idCountry">Id of country</param>
        public List<DataDefProductFamily> GetProductFamiliesPerCountry(long idCountry) {
            // The country id is concatenated into the SQL text; being a long, it can only render
            // as digits with an optional minus sign. Only productfamily columns are selected, so
            // each maps onto a DataDefProductFamily property.
            string sql = "SELECT productfamily.* " +
                "FROM country_to_productfamily " +
                "INNER JOIN productfamily ON country_to_productfamily.Productfamily_ID = productfamily.ID " +
                "WHERE (country_to_productfamily.Country_ID = " + idCountry + ");";
            return GetAllRowsOfTable<DataDefProductFamily>(sql);
        }

        /// <summary>
        /// Returns the first ProductFamily of a given country that fits to the given PumpCalc-Mode.
        /// </summary>
        /// <param name="idCountry">Id of Country.</param>
        /// <param name="versionCalcMode">Description of Subtable "Version". Typical values: "NON_CECSP", "CECSP"</param>
        /// <returns>Id of Productfamily</returns>
        public object GetProductFamiliesPerCountryByVersionFilter(long idCountry, string versionCalcMode) {
          // Joins country, family and version link tables and keeps the first matching family ID
          // SQLite yields. With no ORDER BY, the query does not fix which family wins when several
          // match.
          string sql = "SELECT productfamily.ID " +
                "FROM country_to_productfamily " +
                "INNER JOIN productfamily ON country_to_productfamily.Productfamily_ID = productfamily.ID " +
                "INNER JOIN productfamily_to_version ON productfamily.ID = productfamily_to_version.Productfamily_ID " +
                "INNER JOIN version ON version.ID = productfamily_to_version.Version_ID " +
                "WHERE (country_to_productfamily.Country_ID = " + idCountry + ") " +
                "AND (version.CalcMode = @calcMode) LIMIT 1;";

            using (SQLiteConnection conn = new SQLiteConnection(connStr)) {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn)) {
                    // A null calcMode is bound as an empty string, so it matches only versions
                    // whose CalcMode is empty.
                    cmd.Parameters.AddWithValue("@calcMode", versionCalcMode ?? "");
                    // ExecuteScalar returns the first column of the first row, or null when
                    // nothing matches, so callers must handle null and unbox the ID themselves.
                    return cmd.ExecuteScalar();
                }
            }

        }


        #endregion Public Methods

        #region Übernommen aus BasicTableBaseClasses

        #region Read all Rows of tables

        /// <summary>
        /// Get value of the table "version".
        /// </summary>
        public List<DataDefBetriebsart> GetVersionOfProductfamily(long idProductfamily) {
            // Versions are found through the productfamily_to_version link table; no order is
            // requested.
            string sql = "SELECT version.* FROM version " +
                "INNER JOIN productfamily_to_version ON version.ID = productfamily_to_version.Version_ID " +
                "WHERE (productfamily_to_version.Productfamily_ID = " + idProductfamily +")";
            return GetAllRowsOfTable<DataDefBetriebsart>(sql);
        }

        /// <summary>
        /// Get value of the table "productfamily_version_to_numberpumps".
        /// </summary>
        public List<DataDefProdfamVersionNumbPumps> GetAnzahlPumpen(long idProductfamily, long idVersion) {
            // Rows must match both the product family and the version id.
            string sql = "SELECT * FROM productfamily_version_to_numberpumps " +
                "WHERE (Productfamily_ID = " + idProductfamily + ") AND (Version_ID = " + idVersion + ");";
            return GetAllRowsOfTable<DataDefProdfamVersionNumbPumps>(sql);
        }

        /// <summary>
        /// Get value of the table "pumpseries".
        /// </summary>
        public List<DataDefPumpseries> GetPumpseries(long idProductfamily) {
            string sql = "SELECT pumpseries.* FROM productfamily_to_pumpseries " +
                "INNER JOIN pumpseries ON productfamily_to_pumpseries.Pumpseries_ID = pumpseries.ID " +
                "WHERE (productfamily_to_pumpseries.Productfamily_ID = " + idProductfamily + ");";
            return GetAllRowsOfTable<DataDefPumpseries>(sql);
        }

        /// <summary>
        /// Get value out of the table "productfamily_version_to_pumpsize".
        /// </summary>
        public List<DataDefProdfamVersionPumpSize> GetPumpsizes(long idProductfamily, long idVersion) {
            // Sorted by Pumpsize, so sizes come back in ascending order.
            string sql = "SELECT * FROM productfamily_version_to_pumpsize " +
                "WHERE (Productfamily_ID = " + idProductfamily + ") AND (Version_ID = " + idVersion + ") ORDER BY Pumpsize;";
            return GetAllRowsOfTable<DataDefProdfamVersionPumpSize>(sql);
        }

        /// <summary>
        /// Get Numberstages for a given pumpseries and pumpsize
        /// </summary>
        /// <param name="idPumpseries">Pumpseries</param>
        /// <param name="pumpsize">Pumpsize</param>
        /// <returns></returns>
        public List<DataDefPumpserPumpSizeNumberstages> GetNumberStages(long idPumpseries, long pumpsize) {
            // pumpsize is compared as a value in the table, not as an id of another table.
            string sql = "SELECT pumpseries_pumpsize_to_numberstages.* " +
                "FROM pumpseries_pumpsize_to_numberstages WHERE (Pumpseries_ID = " + idPumpseries + ") AND (Pumpsize = " + pumpsize + ");";
            return GetAllRowsOfTable<DataDefPumpserPumpSizeNumberstages>(sql);
        }
        #endregion Read all Rows of tables
        #endregion Übernommen aus BasicTableBaseClasses
        #region Read all Rows of tables

        /// <summary>
        /// Neue Fassung: Einlese-Methode mit Objecptreflection
        /// </summary>
        /// <typeparam name="T">Typ des Rückgabeobjektes</typeparam>
        /// <param name="iSqlText">SQLString</param>
        private List<T> GetAllRowsOfTable<T>(string iSqlText) where T : new() {
            // The catch rethrows with a bare throw, so exceptions reach the caller with their
            // original stack trace.
            try {
                using (SQLiteConnection conn = new SQLiteConnection(connStr)) {
                    conn.Open();
                    List<T> list = new List<T>();
                    using (SQLiteCommand cmd = new SQLiteCommand(iSqlText, conn)) {
                        // The reader is closed explicitly below once all rows are read.
                        var reader = cmd.ExecuteReader();
                        // The column count is read once and applies to every row of the result.
                        var fieldCount = reader.FieldCount;

                        // An empty result skips the loop and returns an empty list, never null.
                        if (reader.HasRows) {
                            while (reader.Read()) {
                                // New Objects of Type T 
                                T newTableElement = new T();
                                // Each selected column must have a public property of exactly that
                                // name on T; GetProperty is case-sensitive here. A column with no
                                // such property makes SetValue fail with a NullReferenceException
                                // unless its value is NULL.
                                for (int i = 0; i < fieldCount; i++) {
                                    // Feldname aus DB auslesen
                                    string feldname = reader.GetName(i);
                                    // Property ermitteln
                                    System.Reflection.PropertyInfo property = newTableElement.GetType().GetProperty(feldname);
                                    // NULL columns are skipped, so the property keeps whatever new
                                    // T() gave it.
                                    if (!reader.IsDBNull(i)) {
                                        // The value is assigned in the type the reader returns, so
                                        // the property's type must accept it or SetValue throws.
                                        property.SetValue(newTableElement, reader[i], null);
                                    }
                                }
                                list.Add(newTableElement);
                            }
                        }
                        reader.Close();
                    }
                    // Closing here precedes the return; the using block would dispose the
                    // connection anyway.
                    conn.Close();
                    return list;
                }
            }
            catch (System.Exception) {
                throw;
            }
        }
        #endregion Read all Rows of tables
    }
}
