// Stands in for the author's WpfGameLib library, which is not available: runs a UI action and,
// instead of letting an exception end the program, logs it and shows it to the user.
using System;
using System.Windows;
using NLog;

namespace WpfGameLib {
	public static class WglUtility {
		private static Logger logger = LogManager.GetCurrentClassLogger();

		public static void Arg1ExceptionLogging(Action<object> aAction, object aArg, string aCaller, string aWhat) {
			try {
				aAction(aArg);
			} catch (Exception ex) {
				Report(ex, aCaller, aWhat);
			}
		}

		public static void ButtonActionExceptionLogging(Action aAction, string aCaller, string aWhat) {
			try {
				aAction();
			} catch (Exception ex) {
				Report(ex, aCaller, aWhat);
			}
		}

		private static void Report(Exception aEx, string aCaller, string aWhat) {
			string msg = aCaller + ": " + aWhat + " got exception: " + aEx;
			logger.Error(msg);
			MessageBox.Show(msg, aCaller, MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}
}
