using System.Windows;
using RefitLib;

namespace RefitCenter
{
	/// <summary>
	/// Interaction logic for AboutWindow.xaml
	/// </summary>
	public partial class AboutWindow : Window
	{
		/// <summary>
		/// Only centers the window; all its content comes from the markup.
		/// </summary>
		public AboutWindow()
		{
			InitializeComponent();
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
		}

	}
}
