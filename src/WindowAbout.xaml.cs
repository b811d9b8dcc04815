/*
 * Shows the About dialog with the executing assembly's version number after the word Version.
 */
using System.Reflection;
using System.Windows;

namespace SimplePhotoTagger
{
	/// <summary>
	/// Interaction logic for WindowAbout.xaml
	/// </summary>
	public partial class WindowAbout : Window
	{
		public WindowAbout()
		{
			InitializeComponent();
			TextBlockVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
		}
	}
}
