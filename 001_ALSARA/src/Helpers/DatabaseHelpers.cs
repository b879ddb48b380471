using System.Data.OleDb;

namespace ALSARA.Helpers {
	/// <summary>
	/// Holds the OleDb connection that SqlHelpers opens and closes; it is not opened here.
	/// </summary>
	public class DatabaseHelpers {
		public DatabaseHelpers(string connectionString) {
			Connection = new OleDbConnection(connectionString);
		}

		public OleDbConnection Connection { get; private set; }
	}
}
