/*
 * Reads and writes an Access database through the Jet OLE DB provider, opening a new connection on
 * the file at baseName for each call. GetXMLFromDB fills a DataSet from one table, filtered by
 * FLAG (and by Archive for Assurés), and returns its XML; searchDataForColumn fetches one value by
 * id. UpdateDataForTable turns set and where dictionaries into an UPDATE whose non-boolean values
 * are OleDb parameters. InsertDataForTable turns a dictionary into an INSERT ... SELECT of quoted
 * literals. On failure, both write paths save the message, database path and SQL to a text file
 * and throw a generic exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using System.IO;

namespace WelroTro.Controller
{
    class XMLAccess
    {
        /// <summary>
        /// The table name is checked against the schema's list of user tables, ignoring case. When
        /// nothing matches, the DataSet stays empty and its XML holds no rows. The name as passed,
        /// not as stored, is used in the query.
        /// </summary>
        public static string GetXMLFromDB(string baseName, string tableName, bool flagNotNull = true)
        {
            DataSet ds = new DataSet();
            using (OleDbConnection conn = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + baseName))
            {
                conn.Open();

                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });

                foreach (DataRow dr in dt.Rows)
                {
                    string currTableName = dr["Table_Name"].ToString();
                    if (currTableName.Equals(tableName, StringComparison.InvariantCultureIgnoreCase))
                        FillTable(ds, conn, tableName, flagNotNull);

                }
            }
            Tools.JournalisationDebug("XMLAccess", "GetXMLFromDB", "RécupérationDepuisAccess", "OK");
            return ds.GetXml();

        }

        private static void FillTable(DataSet dataSet, OleDbConnection conn, string tableName, bool flagNotNull)
        {
            // With flagNotNull, only rows whose FLAG differs from the empty string are kept; under
            // SQL comparison rules a null FLAG fails that test too. Assurés rows are further
            // limited to Archive = FALSE.
            DataTable dt = dataSet.Tables.Add(tableName);
            string strWhere = "";
            if (tableName == "Assurés")
            {
                //on exclue les archives pour plus de confidentialité
                if (flagNotNull)
                    strWhere = " WHERE ((Archive = FALSE) AND (FLAG <> ''))";
                else
                    strWhere = "WHERE (Archive = FALSE)";
            }
            else{
                if (flagNotNull)
                    strWhere = " WHERE (FLAG <> '')";
                else
                    strWhere = "";
            }

            Tools.JournalisationDebug("XMLAccess", "FillTable", "tableName", tableName);
            using (OleDbCommand cmd = new OleDbCommand("SELECT * from [" + tableName + "]"+ strWhere, conn))
            using (OleDbDataAdapter adapter = new OleDbDataAdapter(cmd))
                adapter.Fill(dt);
        }

        public static string searchDataForColumn(string baseName, string tableName, string columnName, string columnIdName, string id, bool isInt = true)
        {
            using (OleDbConnection conn = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + baseName))
            {
                conn.Open();
                OleDbCommand cmd = conn.CreateCommand();
                // With isInt, the id becomes a double when it parses (e.g. '42' gives 42.0) and
                // otherwise stays text. Without isInt, a null id is sent as an empty string. OleDb
                // matches the ? by position, so the parameter name does not matter.
                object ident = isInt ? NumericOrText(id) : (id ?? "");
                cmd.CommandText = "SELECT [" + columnName + "] FROM [" + tableName + "] WHERE [" + columnIdName + "] = ?;";
                cmd.Parameters.AddWithValue("@id", ident);
                // The logged query shows the id inline for reading, while the executed query keeps
                // it as a parameter.
                Tools.JournalisationDebug("XMLAccess", "searchDataForColumn", "Requete", "SELECT [" + columnName + "] FROM [" + tableName + "] WHERE [" + columnIdName + "] = " + ident + ";");
                OleDbDataReader dr = cmd.ExecuteReader();

                // Only the first row's first column is returned. A database null becomes an empty
                // string through the concatenation, and no matching row also gives an empty
                // string.
                if (dr.Read())
                    return dr.GetValue(0)+"";
            }
            return "";
        }

        /// <summary>
        /// Placeholders and the values list are filled in one pass, SET before WHERE, so their
        /// order matches the positional ? markers. True and False are written inline as literals in
        /// both clauses. Example: set {Nom: X, Actif: True} and where {CodeAssuré: 12, SyncUuid:
        /// ab} give [Nom] = ?, [Actif] = True WHERE ([CodeAssuré] = ?) and ([SyncUuid] = ?), with
        /// values X, 12.0, ab.
        /// </summary>
        public static void UpdateDataForTable(string baseName, string tableName, Dictionary<string, string> set, Dictionary<string, string> where, bool noApostrophe = false)
        {
            string setStr = "";
            string whereStr = "";
            List<object> values = new List<object>();

            foreach (string currKey in set.Keys)
            {
                if (setStr != "")
                    setStr += ", ";

                string value = set[currKey];

                if ((value == "True")||(value == "False"))
                    setStr += "[" + currKey + "] = " + value;
                else
                {
                    setStr += "[" + currKey + "] = ?";
                    values.Add(value);
                }
            }

            foreach (string currKey in where.Keys)
            {
                if (whereStr != "")
                    whereStr += " and ";

                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "noApostrophe", noApostrophe + "");
                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "key", currKey);
                string separatorChar = "";
                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "etape1", "etape1");
                separatorChar = "'";
                // These key columns get an empty separatorChar, so their value is sent as a number
                // when it parses; every other key is sent as text.
                if (currKey == "CodeAyantDroit" || currKey == "CodeSérie"
                   || currKey == "RangNais" || currKey == "CodeChauffeur"
                    || currKey == "CodeVehicule" || currKey == "CodeAssuré"
                    || currKey == "DateNaissanceAyantdroit"
                    || currKey == "CodeSerieAttente")
                    separatorChar = "";

                string value = where[currKey];

                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "etape4", "etape4");

                bool isBoolean = (value == "True") || (value == "False");
                if (isBoolean)
                    separatorChar = "";

                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "separatorChar", separatorChar);
                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "value", value);
                if (isBoolean)
                    whereStr += "([" + currKey + "] = " + value + ")";
                else
                {
                    whereStr += "([" + currKey + "] = ?)";
                    values.Add(separatorChar == "" ? NumericOrText(value) : value);
                }
            }

            Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "setStr", setStr);
            Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "whereStr", whereStr);

            ExecuteUpdate(baseName, tableName, setStr, whereStr, values);
        }

        /// <summary>
        /// Parses with the invariant culture, so '12.5' becomes 12.5 while '12,5' and 'abc' stay
        /// strings. A null input returns null.
        /// </summary>
        private static object NumericOrText(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return value;
        }

        /// <summary>
        /// Takes ready-made SET and WHERE text and runs it without parameters, so every value must
        /// already be written into the strings.
        /// </summary>
        public static void UpdateDataForTable(string baseName, string tableName, string Set, string where)
        {
            ExecuteUpdate(baseName, tableName, Set, where, new List<object>());
        }

        private static void ExecuteUpdate(string baseName, string tableName, string Set, string where, List<object> values)
        {
            using (OleDbConnection conn = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + baseName))
            {
                conn.Open();

                string command = "UPDATE [" + tableName + "] SET " + Set + " WHERE " + where + ";";
                Tools.JournalisationDebug("XMLAccess", "UpdateDataForTable", "command", command);
                // On failure, the message, database path and SQL are saved to a timestamped text
                // file. A generic exception is then thrown in place of the original, so callers
                // see only the generic message.
                try
                {
                    OleDbCommand cmd = conn.CreateCommand(); // init. a variable of the kind
                    cmd.CommandText = command;
                    for (int i = 0; i < values.Count; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    string txt = ex.Message + "\n\n" + baseName + "\n\n" + command;
                    File.WriteAllText(@"c:\xmodem\error_update_" + System.DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".txt", txt);
                    throw new Exception("Erreur lors d'une requête de mise à jour, merci de contacter votre support technique.");
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Each value is wrapped in single quotes with its own single quotes doubled, except True
        /// and False, which stay bare. For example, {Nom: L'Eau, Actif: True} gives [Nom], [Actif]
        /// and 'L''Eau' as [Nom], True as [Actif]. Numbers are quoted as text too, and a null value
        /// throws on Replace.
        /// </summary>
        public static int InsertDataForTable(string baseName, string tableName, Dictionary<string,string> insert, string accessIdColumn = "")
        {
            string insertStr = "";
            string selectStr = "";

            foreach (KeyValuePair<string, string> currField in insert)
            {
                string currKey = currField.Key;
                if (insertStr != "")
                    insertStr += ", ";
                if (selectStr != "")
                    selectStr += ", ";

                string separatorChar = "'";
                string value = currField.Value.Replace("'", "''");

                if ((value == "True") || (value == "False"))
                    separatorChar = "";
                
                insertStr += "[" + currKey + "]";
                selectStr += separatorChar + value + separatorChar + " as [" + currKey + "]";
            }
            Tools.JournalisationDebug("XMLAccess", "InsertDataForTable", "insertStr", insertStr);
            Tools.JournalisationDebug("XMLAccess", "InsertDataForTable", "selectStr", selectStr);
            return InsertDataForTable(baseName, tableName, insertStr, selectStr, accessIdColumn);
        }
        public static int InsertDataForTable(string baseName, string tableName, string Into, string select, string accessIdColumn)
        {
            int accessId = 0;
            using (OleDbConnection conn = new OleDbConnection("Provider=Microsoft.JET.OLEDB.4.0;data source=" + baseName))
            {
                conn.Open();

                // A SELECT without FROM yields one row, so one record is inserted per call.
                string command = "INSERT INTO [" + tableName + "] ( " + Into + " ) SELECT " + select + ";";
                Tools.JournalisationDebug("XMLAccess", "InsertDataForTable", "command", command);
                try
                {
                    OleDbCommand cmd = conn.CreateCommand(); // init. a variable of the kind
                    cmd.CommandText = command;
                    cmd.ExecuteNonQuery();
                    // After the insert, the largest value in accessIdColumn is read and cast to
                    // int, so that column must hold integers; without a column name, 0 is
                    // returned. A failure in this read is also logged and rethrown as an insert
                    // error.
                    if (accessIdColumn != "")
                    {
                        cmd.CommandText = "SELECT MAX(" + accessIdColumn + ") FROM " + tableName;
                        accessId = (int)cmd.ExecuteScalar();
                    }
                }
                catch (Exception ex)
                {
                    string txt = ex.Message + "\n\n" + baseName + "\n\n" + command;
                    File.WriteAllText(@"c:\xmodem\error_insert_" + System.DateTime.Now.ToString("ddMMyyyyhhmmssfff") + ".txt", txt);
                    throw new Exception("Erreur lors d'une requête d'ajout, merci de contacter votre support technique.");
                }
                conn.Close();
            }
            return accessId;
        }
    }
}
