// Stands in for the author's WpfGameLib library, which is not available: the logging and XML
// helpers that RefitLib calls.
using System.IO;
using System.Text;
using NLog;

namespace WpfGameLib {
	public static class IdLibrary {
		public const string CONST_LOGDOC_LEVEL_INDENT = "    ";

		/// <summary>
		/// How much a Logit call writes. Each file of RefitLib names the four levels its own way;
		/// the names of one level share its value. 0 writes everything and passes the same depth
		/// on to the items, 1 and 2 hand the items the next level, and 3 writes one line.
		/// </summary>
		public enum LogDocDepth {
			NOLIMIT = 0, Succinct = 0, FCT = 0, Dump = 0, RAW = 0, Outline = 0, FULL = 0,
			MinimalInstance = 0, NONE = 0, AllDoc = 0,
			FIELDS_2_LINES = 1, Full = 1, STANDARD = 1, Detail = 1, BARE = 1, Flat = 1, BODY = 1,
			PreciseSurface = 1,
			COMPLETE_OWNED_OBJECTS = 2, AFewDetails = 2, HEADERTOP = 2, Summary = 2, TITLE = 2,
			NameValue = 2, NONSUBCLASS = 2, PreciseInstance = 2,
			OBJECT_ONLY = 3, Oneliner = 3, OneLiner = 3, HEADERONLY = 3, ToString = 3, COUNT = 3,
			TERSE = 3, MinimalBrief = 3, detailed = 3, TRIM = 3, Brief = 3
		}

		public static bool WithinLoggerLevel(Logger aLogger, LogLevel aLevel) {
			return aLogger.IsEnabled(aLevel);
		}

		/// <summary>A StringWriter whose XML declares UTF-8 instead of UTF-16.</summary>
		public class Utf8StringWriter : StringWriter {
			public override Encoding Encoding {
				get { return Encoding.UTF8; }
			}
		}
	}
}
