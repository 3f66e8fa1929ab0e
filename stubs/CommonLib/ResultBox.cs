// Stands in for the author's CommonLib library, which is not available: shows the game's
// messages to the user in a message box. Fonts, colours and alignment are not applied.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CommonLib {
	public class ResultLine {
		public string Text { get; set; }
		public Brush Color { get; set; }
		public ResultBox.CenterState Center { get; set; }

		/// <summary>An empty line.</summary>
		public ResultLine() : this("", Brushes.Black) {
		}

		public ResultLine(string aText, Brush aColor, ResultBox.CenterState aCenter = ResultBox.CenterState.LEFT) {
			Text = aText;
			Color = aColor;
			Center = aCenter;
		}
	}

	public static class ResultBox {
		public enum CenterState { LEFT, Center }

		public static void ShowError(string aMessage) {
			MessageBox.Show(aMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void ShowError(List<string> aLines) {
			ShowError(string.Join("\r\n", aLines));
		}

		public static DialogResult ShowError(string aMessage, Font aFont, CenterState aCenter, MessageBoxButtons aButtons) {
			return MessageBox.Show(aMessage, "Error", aButtons, MessageBoxIcon.Error);
		}

		public static void Show(string aTitle, string aMessage) {
			MessageBox.Show(aMessage, aTitle);
		}

		public static DialogResult Show(string aTitle, List<ResultLine> aLines, Font aFont, bool aFlag, MessageBoxButtons aButtons, Font aTitleFont) {
			return MessageBox.Show(string.Join("\r\n", aLines.Select(x => x.Text)), aTitle, aButtons);
		}

		public static DialogResult ShowF(string aTitle, List<ResultLine> aLines, Font aFont, bool aFlag, MessageBoxButtons aButtons, Font aTitleFont) {
			return Show(aTitle, aLines, aFont, aFlag, aButtons, aTitleFont);
		}
	}
}
