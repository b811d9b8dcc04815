/*
 * Runs the Enter License dialog. A user name and key that pass Signature.Find are saved to the
 * settings and copied into the owning Window1, which then refreshes its title; otherwise the
 * dialog stays open with a message.
 */
using System.Windows;

using SimplePhotoTagger.Properties;

namespace SimplePhotoTagger
{
	/// <summary>
	/// Interaction logic for Window2.xaml, the Enter License dialog
	/// </summary>
	public partial class Window2 : Window
	{
		public Window2()
		{
			InitializeComponent();
			TextBoxUser.Focus();
		}

		void ButtonOK_Click(object sender, RoutedEventArgs e)
		{
			if (Signature.Find(TextBoxUser.Text, TextBoxKey.Text))
			{
				Settings.Default.User = TextBoxUser.Text;
				Settings.Default.Key = TextBoxKey.Text;
				Settings.Default.Save();
				// Owner must have been set to a Window1 before the dialog was shown, or this cast
				// throws.
				Window1 w1 = (Window1) Owner;
				w1.X = TextBoxUser.Text;
				w1.Y = TextBoxKey.Text;
				w1.SetTitle();
				Close();
			}
			else
			{
				MessageBox.Show(this, "The license key is not valid.", "Enter License");
			}
		}
	}
}
