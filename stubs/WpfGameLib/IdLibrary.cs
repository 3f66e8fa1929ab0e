// Stands in for the author's WpfGameLib library, which is not available: the logging and XML
// helpers that RefitLib calls.
using System.IO;
using System.Text;
using NLog;

namespace WpfGameLib {
	public static class IdLibrary {
		public const string CONST_LOGDOC_LEVEL_INDENT = "    ";

		/// <summary>
		/// How much a Logit call writes. FULL writes everything and passes the same depth on to
		/// the items, DETAIL and SUMMARY hand the items the next level, and ONELINER writes one line.
		/// </summary>
		public enum LogDocDepth {
			FULL, DETAIL, SUMMARY, ONELINER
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
