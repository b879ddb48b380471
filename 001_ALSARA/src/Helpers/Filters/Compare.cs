/*
 * Tests whether a string lies inside a filter item's First–Last range, with both ends inclusive,
 * using the default culture-aware string comparer. A null bound is replaced by its FilterDefaults
 * sentinel, and a bound equal to its sentinel is treated as open, so only the other end is
 * checked.
 */
using System.Collections.Generic;

namespace ALSARA.Helpers.Filters {
	public class Compare {
		public static bool IsInRange(string subject, FilterItem filterItem) {
			return Compare.IsInRange(subject, filterItem.First ?? FilterDefaults.First, filterItem.Last ?? FilterDefaults.Last);
		}

		private static bool IsInRange(string subject, string first, string last) {
			// With both sentinels there is no filter, so every subject passes, even one that sorts
			// before "0" or after the Last sentinel.
			if (first == FilterDefaults.First && last == FilterDefaults.Last) {
				return true;
			}
			if (first == FilterDefaults.First) {
				return Compare.IsLessThan<string>(subject, last, Comparer<string>.Default);
			}
			if (last == FilterDefaults.Last) {
				return Compare.IsGreaterThan<string>(subject, first, Comparer<string>.Default);
			}
			return Compare.IsInRange<string>(subject, first, last, Comparer<string>.Default);
		}

		private static bool IsInRange<T>(T subject, T first, T last, IComparer<T> comparer) {
			return comparer.Compare(subject, first) >= 0 && comparer.Compare(subject, last) <= 0;
		}

		private static bool IsGreaterThan<T>(T subject, T item, IComparer<T> comparer) {
			return comparer.Compare(subject, item) >= 0;
		}

		private static bool IsLessThan<T>(T subject, T item, IComparer<T> comparer) {
			return comparer.Compare(subject, item) <= 0;
		}
	}
}
