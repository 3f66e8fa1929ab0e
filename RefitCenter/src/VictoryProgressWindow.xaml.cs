/*
 * Lists the shared victory progress entries in a list box as soon as the window is built, with a
 * header row first and then one line per entry.
 */
using System.Windows;
using RefitLib;

namespace RefitCenter
{
	/// <summary>
	/// Interaction logic for VictoryProgressWindow.xaml
	/// </summary>
	public partial class VictoryProgressWindow : Window
	{
		public VictoryProgressWindow()
		{
			InitializeComponent();
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			FillProgressLb(Utility.Work.VictoryProgressL);
		}

		private void FillProgressLb(VictoryProgressList victoryProgressL)
		{
			// Clearing first stops a rebuild from duplicating rows.
			progressLb.Items.Clear();
			var hd = VictoryProgressItem.FillHeader();
			progressLb.Items.Add(hd);
			foreach (VictoryProgressItem item in victoryProgressL)
			{
				progressLb.Items.Add(item.FillLine());
			}

		}
	}
}
