/*
 * Builds SQL Server connection strings either from a UDL file or from separate server, database
 * and login values. The static methods let a user pick a .udl or .dmd file and read it as UTF-16
 * text. They keep everything after the first Provider segment as a plain SqlClient string, and
 * rethrow any failure wrapped in a general Exception. An instance holds four parsed values, and
 * ConnString turns them into an Entity Framework connection string.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ALSARA.Data.Helpers
{
    public class ConnectionHelpers
    {
        public static string SelectUDLFilePath()
        {
            var filePath = "";

            try
            {
                // The filter lists UDL files first, so that is the default choice, and
                // CheckFileExists makes the dialog refuse a typed name that does not exist.
                OpenFileDialog ofd = new OpenFileDialog
                                         {
                                             Title = "Select Data File",
                                             CheckFileExists = true,
                                             InitialDirectory = Application.StartupPath,
                                             Filter = "Northwind V6 UDL file (*.udl)|*.udl|Data Files (*.dmd)|*.dmd"
                                         };

                ofd.ShowDialog();
                filePath = ofd.FileName;
                ofd.Dispose();
            }

            catch (Exception err)
            {
                throw new Exception("Error creating connectiong through UDL file.", err);
            }

            return filePath;
        }

        public static SqlConnection SQLConnectionFromUDL(string udlFilePath)
        {
            SqlConnection conn = null;

            try
            {
                // The file is read as UTF-16 (Encoding.Unicode); a missing or unreadable file
                // throws and is wrapped below.
                var udlFileContents = File.ReadAllText(udlFilePath, Encoding.Unicode);

                // Group 1 takes 'Provider' up to the first semicolon, and group 2 takes the rest
                // of that line, since '.' stops at a newline: for 'Provider=SQLOLEDB.1;Data
                // Source=srv;Initial Catalog=db', group 2 is 'Data Source=srv;Initial Catalog=db'.
                var connectionStringPattern = new Regex("(Provider[^;]*);(.*)", RegexOptions.Multiline);
                var connectionStringMatch = connectionStringPattern.Match(udlFileContents);

                var connectionString = "";
                if (connectionStringMatch.Success)
                {
                    connectionString = connectionStringMatch.Groups[2].ToString();
                }

                // With no match, the connection is built from an empty string; it is not opened
                // here.
                conn = new SqlConnection(connectionString);
            }

            catch (Exception err)
            {
                throw new Exception("Error creating connectiong through UDL file.", err);
            }

            return conn;
        }

        public static string GetConnectionStringFromUDL(string udlFilePath)
        {
            var connstring = "";

            try
            {
                var udlFileContents = File.ReadAllText(udlFilePath, Encoding.Unicode);
                // Same pattern and extraction as SQLConnectionFromUDL, but the text itself is
                // returned, and no match yields an empty string.
                var connectionStringPattern = new Regex("(Provider[^;]*);(.*)", RegexOptions.Multiline);
                var connectionStringMatch = connectionStringPattern.Match(udlFileContents);

                if (connectionStringMatch.Success)
                {
                    connstring = connectionStringMatch.Groups[2].ToString();
                }
            }

            catch (Exception err)
            {
                throw new Exception("Error creating connectiong through UDL file.", err);
            }

            return connstring;
        }

        /// <summary>
        /// Fields start empty, so any value the UDL constructor does not find stays empty, and
        /// ConnString reads that as a request for integrated security.
        /// </summary>
        private readonly string _dataSource = "";
        private readonly string _initialCatalog = "";
        private readonly string _userID = "";
        private readonly string _password = "";

        public ConnectionHelpers(string dataSource, string initialCatalog, string userID, string password)
        {
            _dataSource = dataSource;
            _initialCatalog = initialCatalog;
            _userID = userID;
            _password = password;
        }

        public ConnectionHelpers(string udl)
        {
            // Line breaks are dropped before splitting on ';', so multi-line text parses like one
            // line; options matching no prefix are ignored, and a repeated option keeps its last
            // value.
            foreach (var opt in udl.Replace("\r", "").Replace("\n", "").Split(';'))
            {
                // Prefixes are tested on trimmed uppercase text, so 'User ID' matches USER and
                // 'Initial Catalog' matches INITIAL, while the stored value comes from the
                // untrimmed option.
                var optUpper = opt.Trim().ToUpper();
                var optValue = TrimAfterEquals(opt);
                if (optUpper.StartsWith("PASSWORD"))
                            _password = optValue;
                if (optUpper.StartsWith("USER"))
                            _userID = optValue;
                if (optUpper.StartsWith("INITIAL"))
                            _initialCatalog = optValue;
                if (optUpper.StartsWith("DATA SOURCE"))
                            _dataSource = optValue;
            }
        }

        /// <summary>
        /// Returns everything after the first '=', or the whole text if there is none: 'Data
        /// Source=a=b' gives 'a=b'.
        /// </summary>
        private static string TrimAfterEquals(string text)
        {
            if (!text.Contains("="))
                return text;

            var index = text.IndexOf("=");
            return text.Substring(index + 1);
        }

        public string ConnString(string contextName)
        {
            // Initialize the connection string builder for the underlying provider.
            var sqlBuilder = new SqlConnectionStringBuilder();

            // Set the properties for the data source.
            sqlBuilder.DataSource = _dataSource;
            sqlBuilder.InitialCatalog = _initialCatalog;
            // If either credential is empty, Windows authentication is used and neither credential
            // is written.
            if (_userID == "" || _password == "")
            {
                sqlBuilder.IntegratedSecurity = true;
            }
            else
            {
                sqlBuilder.UserID = _userID;
                sqlBuilder.Password = _password;
            }
            var providerString = sqlBuilder.ToString();

            // Initialize the EntityConnectionStringBuilder.
            var entityBuilder = new System.Data.Entity.Core.EntityClient.EntityConnectionStringBuilder();

            //Set the provider name.
            entityBuilder.Provider = "System.Data.SqlClient";

            // Set the provider-specific connection string.
            entityBuilder.ProviderConnectionString = providerString;

            // Set the Metadata location.
            entityBuilder.Metadata = $"res://*/{contextName}.csdl|res://*/{contextName}.ssdl|res://*/{contextName}.msl";

            return entityBuilder.ToString();
        }
    }
}
