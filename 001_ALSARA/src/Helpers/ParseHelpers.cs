/*
 * Turns any value into an int, double or DateTime by parsing its ToString() text, and returns the
 * type's default instead of throwing when parsing fails.
 */
namespace ALSARA.Helpers
{
    using System;

    public class ParseHelpers
    {
        private readonly LogsHelpers _logsHelpers;

        public ParseHelpers(LogsHelpers logsHelpers)
        {
            _logsHelpers = logsHelpers;
        }

        /// <summary>
        /// Like the two parsers below, this calls ToString on v, so null throws; text such as
        /// "12.5" yields 0.
        /// </summary>
        public int IntSafeParse(object v)
        {
            int i = 0;
            int.TryParse(v.ToString(), out i);
            return i;
        }

        public double DoubleSafeParse(object v)
        {
            double d = 0;
            double.TryParse(v.ToString(), out d);
            return d;
        }

        public DateTime DateTimeSafeParse(object v)
        {
            DateTime dt = new DateTime();
            DateTime.TryParse(v.ToString(), out dt);
            return dt;
        }
    }
}
