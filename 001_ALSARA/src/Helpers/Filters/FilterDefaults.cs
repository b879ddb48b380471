/*
 * Sentinel bounds that mark an open end of a filter range, their single-quoted copies, and numeric
 * counterparts.
 */
namespace ALSARA.Helpers.Filters {
	public class FilterDefaults {
		public static readonly string First = "0";
		public static readonly string Last = "zzzzzzzzzzzzzzz";
		public static readonly string FirstQuoted = "'" + First + "'";
		public static readonly string LastQuoted = "'" + Last + "'";
		public static readonly int NumericFirst = 0;
		public static readonly int NumericLast = 999999;
	}
}
