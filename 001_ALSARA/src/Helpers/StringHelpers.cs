/*
 * String utilities: TrimEndComma strips the trailing comma left by the SQL builders, and a static
 * pair converts objects to and from JSON with DataContractJsonSerializer.
 */
using System;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace ALSARA.Helpers {
	public class StringHelpers {
		private readonly LogsHelpers _logsHelpers;

		public StringHelpers(LogsHelpers logsHelpers) {
			_logsHelpers = logsHelpers;
		}

		/// <summary>
		/// Trims whitespace, then removes a comma only when it is the last character: "a, b, "
		/// becomes "a, b", while "a,b" and a lone "," come back unchanged.
		/// </summary>
		public string TrimEndComma(string t) {
			var result = "";
			t = t.Trim();
			if (t.Contains(",")) {
				var beforeLastComma = t.Substring(0, t.LastIndexOf(','));
				if (t.Length == beforeLastComma.Length + 1) { result = beforeLastComma; } else { result = t; }
			}
			if (result == "") result = t;
			return result;
		}

		public static string Serialize(object objectToSerialize) {
			using (var mem = new MemoryStream()) {
				(new DataContractJsonSerializer(objectToSerialize.GetType())).WriteObject(mem, objectToSerialize);
				// Rewinds the stream so the reader starts at the JSON the serializer just wrote.
				mem.Position = 0;
				using (var sr = new StreamReader(mem)) {
					return sr.ReadToEnd();
				}
			}
		}

		public static T Deserialize<T>(string jsonString) {
			using (var mem = new MemoryStream(Encoding.Unicode.GetBytes(jsonString))) {
				return (T)(new DataContractJsonSerializer(typeof(T))).ReadObject(mem);
			}
		}
	}
}
