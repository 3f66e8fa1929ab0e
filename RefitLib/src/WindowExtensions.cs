using System.Windows;

namespace RefitLib
{
	public static class WindowExtensions
	{
		private static bool m_firstTime = true;
		/// <summary>
		/// Centers the window in screen.
		/// Uses the width and height properties where they are set,
		/// because the actual window size is not correct the first time.
		/// </summary>
		/// <param name="window">Window to be centered</param>
		public static void CenterInScreen(this Window window)
		{
			// ActualWidth and ActualHeight stay 0 until the window has been laid out.
			var currentWidth = window.ActualWidth;
			var currentHeight = window.ActualHeight;

			if (m_firstTime) {
				// A NaN Width or Height means the size is Auto, so the actual size is kept in that
				// case.
				if (!double.IsNaN(window.Width)) {
					currentWidth = window.Width;
				}

				if (!double.IsNaN(window.Height)) {
					currentHeight = window.Height;
				}
			}

			// For example, a work area 1920 wide starting at 0 and a window 800 wide give a Left
			// of 560. Adding the work area offset keeps the window clear of a taskbar on the left
			// or top.
			window.Left = (SystemParameters.WorkArea.Width - currentWidth) / 2 + SystemParameters.WorkArea.Left;
			window.Top = (SystemParameters.WorkArea.Height - currentHeight) / 2 + SystemParameters.WorkArea.Top;
		}
	}
}
