/*
 * One filter range; Compare substitutes FilterDefaults for a null First or Last.
 */
namespace ALSARA.Helpers.Filters {
	public class FilterItem {
		public string Level;
		public string First;
		public string Last;
	}
}
