using System.Collections.Generic;
using System.Data.OleDb;

namespace ALSARA.Helpers {
	/// <summary>
	/// One SQL statement with the parameters for its "?" placeholders, in order.
	/// </summary>
	public class DbCall {
		public string Sql { get; set; }
		public List<OleDbParameter> Parameters = new List<OleDbParameter>();
	}
}
