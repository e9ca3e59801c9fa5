/*
 * Builds throwaway test databases and queries them by piping SQL into the sqlite3 command and
 * returning its trimmed text output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace WelroTro.Tests
{
    /// <summary>
    /// Databases made from stubs/Jet/schema.sql with Debian's sqlite3, as the README makes them.
    /// </summary>
    static class Db
    {
        public static string Create(string rows = "")
        {
            // A fresh GUID name on each call gives every test its own file in the working
            // directory, built from the schema plus the optional rows.
            string path = Path.GetFullPath(Guid.NewGuid().ToString("N") + ".db");
            Sqlite3(path, File.ReadAllText("schema.sql") + rows);
            return path;
        }

        // What sqlite3 prints for the SQL, one row a line, columns split by |.
        public static string Sqlite3(string path, string sql)
        {
            ProcessStartInfo start = new ProcessStartInfo("sqlite3", "\"" + path + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process sqlite3 = Process.Start(start))
            {
                byte[] input = Encoding.UTF8.GetBytes(sql);
                sqlite3.StandardInput.BaseStream.Write(input, 0, input.Length);
                // Closing input tells sqlite3 the script is over. Output is read to the end before
                // waiting, so a full pipe cannot stall the child process.
                sqlite3.StandardInput.Close();
                string output = sqlite3.StandardOutput.ReadToEnd().Trim();
                sqlite3.WaitForExit();
                if (sqlite3.ExitCode != 0)
                    throw new InvalidOperationException("sqlite3 failed on: " + sql);
                return output;
            }
        }
    }
}
