/*
 * Runs the photo captioning window. At startup it carries stored user settings across program
 * versions, wires every button, list and key handler, and once the window has loaded it opens the
 * last folder's images through an ImageFileCollector. Moving to another image always goes through
 * GoNextImage or GoPreviousImage. Each of these first writes the typed caption and keywords back
 * with TagCurrentImage, then asks the collector for the next image and updates the list selection
 * and buttons. Settings.Default is the shared state: recent captions, keywords, last folder, last
 * caption and window position live there and are saved after each change. Several features are
 * enabled only when Signature.Find accepts the stored User and Key values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;

using System.Windows.Forms;
using System.Windows.Threading;

using ImageLoader2;
using SimplePhotoTagger.Properties;

using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyEventHandler = System.Windows.Input.KeyEventHandler;

namespace SimplePhotoTagger
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : Window
	{

		/// <summary>The image collector that we scan to get the images</summary>
		public ImageFileCollector ImageFileCollector
		{
			get { return (ImageFileCollector) GetValue(ImageFileCollectorProperty); }
			set { SetValue(ImageFileCollectorProperty, value); }
		}
		/// <summary>
		/// Identifies the <see cref="ImageFileCollector" /> dependency property
		/// </summary>
		public static readonly DependencyProperty ImageFileCollectorProperty =
			DependencyProperty.Register("ImageFileCollector", typeof(ImageFileCollector), typeof(Window1),
				new UIPropertyMetadata(null));

		/// <summary>
		/// Information about the current image
		/// </summary>
		public ImageData CurrentImageData
		{
			get { return (ImageData) GetValue(CurrentImageDataProperty); }
			set { SetValue(CurrentImageDataProperty, value); }
		}
		/// <summary>
		/// Because this is a dependency property, bindings are notified each time navigation or
		/// retagging replaces the current image.
		/// </summary>
		public static readonly DependencyProperty CurrentImageDataProperty =
			DependencyProperty.Register("CurrentImageData", typeof(ImageData), typeof(Window1),
				new UIPropertyMetadata(null));

		/// <summary>
		/// One instance is handed to every collector made in LoadImages and is also used by both
		/// tagging methods.
		/// </summary>
		TaggingLogic tl = new TaggingLogic();
		/// <summary>
		/// Holds Settings.Default; every persistent value is read from it and saved through it.
		/// </summary>
		Settings defaultSettings;
		public Window1()
		{
			InitializeComponent();

			// The version is used twice: to decide whether older settings should be upgraded, and
			// as the LastRunVersion stamp written below.
			Version thisVersion = Assembly.GetExecutingAssembly().GetName().Version;

			defaultSettings = Settings.Default;
			object previousLastFolder = null;
			try {
				// GetPreviousVersion throws SettingsPropertyNotFoundException when the earlier
				// settings lack the property; that case is treated as having no earlier data.
				previousLastFolder = defaultSettings.GetPreviousVersion("LastFolder");
			}
			catch (System.Configuration.SettingsPropertyNotFoundException)
			{
				// this is to be expected, April 2010 version of SPT will not have previous version stuff stored
			}
			// Upgrade logic runs only when earlier settings exist, which is detected by a stored
			// LastFolder.
			if (previousLastFolder != null)
			{
				// try to get last ran version from config file
				object previousLastRunVersion = null;
				try {
					previousLastRunVersion = defaultSettings.GetPreviousVersion("LastRunVersion");
				}
				catch (System.Configuration.SettingsPropertyNotFoundException)
				{
					// this is to be expected, May 2011 version of SPT will not have LastRunVersion in stored properties
				}
				string lastRanVersionString = previousLastRunVersion as string;
				// With no earlier LastRunVersion, Upgrade runs only if the current settings were
				// never stamped (empty LastRunVersion), so it happens once.
				if (lastRanVersionString == null)
				{
					// can't find the last saved version number, recent, but not the
					// recentest executables had the bug with the stack of settings versions
					// do an upgrade if there seems to be a mix of different settings files
					if (defaultSettings.LastRunVersion.Length == 0)
					{
						defaultSettings.Upgrade();
					}
				}
				else
				{
					// if running a different version, a new setting file will be created
					// if the upgrade method is run. 
					// Another annoying behavior, the settings files are not gone when uninstalling
					// so if you downgrade to an older version then settings are lost.
					if (defaultSettings.LastRunVersion.Length == 0)
					{
						System.Version lastRanVersion = new System.Version(lastRanVersionString);
						if (thisVersion > lastRanVersion)
						{
							defaultSettings.Upgrade();
						}
					}
				}
			}
			// Stamping after the checks makes the empty-LastRunVersion tests fail on later runs,
			// so Upgrade runs at most once per settings file.
			defaultSettings.LastRunVersion = thisVersion.ToString();
			defaultSettings.Save();

			X = Settings.Default.User;
			Y = Settings.Default.Key;

			// Checked once here to hide or disable controls; SetTitle, the keyword double-click
			// and LoadImages repeat the check when they run.
			bool hasLicense = Signature.Find(X, Y);
			if (hasLicense)
			{
				ButtonEnterLicense.Visibility = System.Windows.Visibility.Hidden;
			}
			SetTitle();

			// The folder load waits for Loaded because Window1_Loaded needs GridMain.ActualHeight,
			// which is only measured by then.
			Loaded += new RoutedEventHandler(Window1_Loaded);
			KeyUp += new System.Windows.Input.KeyEventHandler(Window1_KeyUp);

			// KeyDown and KeyUp work as a pair through wasEnterDownOnCaption so that one Enter
			// press advances one image.
			TextBoxCaption.KeyDown += new KeyEventHandler(TextBoxCaption_KeyDown);
			TextBoxCaption.KeyUp += new System.Windows.Input.KeyEventHandler(TextBoxCaption_KeyUp);

			ButtonSelectFolder.Click += new RoutedEventHandler(ButtonSelectFolder_Click);
			ButtonReloadAll.Click += new RoutedEventHandler(ButtonReloadAll_Click);
			ButtonNoExistingCaption.Click += new RoutedEventHandler(ButtonNoExistingCaption_Click);
			if (!hasLicense)
			{
				ButtonNoExistingCaption.IsEnabled = false;
			}

			ButtonRemoveKeywordFromList.Click += new RoutedEventHandler(ButtonRemoveKeywordFromList_Click);
			ButtonRemoveKeywordFromImage.Click += new RoutedEventHandler(ButtonRemoveKeywordFromImage_Click);
			if (!hasLicense)
			{
				ButtonRemoveKeywordFromImage.IsEnabled = false;
			}

			ButtonEnterLicense.Click += new RoutedEventHandler(ButtonEnterLicense_Click);
			ButtonAbout.Click += new RoutedEventHandler(ButtonAbout_Click);

			ButtonNextPicture.Click += new RoutedEventHandler(ButtonNextPicture_Click);
			ButtonPreviousPicture.Click += new RoutedEventHandler(ButtonPreviousPicture_Click);

			ListBoxLast10Captions.MouseUp += new MouseButtonEventHandler(ListBoxLast10Captions_MouseUp);
			ListBoxKeywordsStored.MouseDoubleClick += new MouseButtonEventHandler(ListBoxKeywordsStored_MouseDoubleClick);
			if (!hasLicense)
			{
				TextBlockDoubleClick.Visibility = System.Windows.Visibility.Collapsed;
			}
			ListBoxFoundPictures.MouseUp += new MouseButtonEventHandler(ListBoxFoundPictures_MouseUp);

			ListBoxImageComments.MouseUp += new MouseButtonEventHandler(ListBoxImageComments_MouseUp);

			TextBoxNewKeyword.KeyUp += new System.Windows.Input.KeyEventHandler(TextBoxNewKeyword_KeyUp);

			TextBoxCaption.Focus();

			Closing += new System.ComponentModel.CancelEventHandler(Window1_Closing);
			SizeChanged += new SizeChangedEventHandler(Window1_SizeChanged);
			ImageCurrent.MouseUp += new MouseButtonEventHandler(ImageCurrent_MouseUp);

			// user stuff
			// initialize defaults if needed
			if (defaultSettings.RecentCaptions == null)
			{
				// These collections can come back null from settings on first run; empty ones are
				// created before binding, because the handlers call Contains, Add and Remove on
				// them.
				defaultSettings.RecentCaptions = new System.Collections.ObjectModel.ObservableCollection<string>();
			}
			if (defaultSettings.Keywords == null)
			{
				defaultSettings.Keywords = new ObservableCollection<string>();
			}
			// let's do some initial data binding
			ListBoxLast10Captions.ItemsSource = defaultSettings.RecentCaptions;
			ListBoxKeywordsStored.ItemsSource = defaultSettings.Keywords;
			// CustomSort is set on the collection's shared default view, so ListBoxKeywordsStored
			// shows keywords alphabetically while the stored order stays as added.
			ListCollectionView view = (ListCollectionView) System.Windows.Data.CollectionViewSource.GetDefaultView(defaultSettings.Keywords);
			if (view != null)
			{
				view.CustomSort = new StringSorter();
			}
		}

		public string X { get; set; }
		public string Y { get; set; }

		void ListBoxImageComments_MouseUp(object sender, MouseButtonEventArgs e)
		{
			TextBoxCaption.Text = (string)ListBoxImageComments.SelectedItem;
			TextBoxCaption.Focus();
			TextBoxCaption.CaretIndex = TextBoxCaption.Text.Length;
		}

		void ButtonAbout_Click(object sender, RoutedEventArgs e)
		{
			WindowAbout wa = new WindowAbout();
			wa.Owner = this;
			// Places the About box at a fixed offset from this window's top-left corner.
			wa.Left = Left + 230;
			wa.Top = Top + 100;
			wa.ShowDialog();
			TextBoxCaption.Focus();
		}

		public void SetTitle()
		{
			// Rechecked on every call, so the title follows the current X and Y values.
			bool hasLicense = Signature.Find(X, Y);
			if (hasLicense)
			{
				Title = "Simple Photo Tagger (Licensed to " + X + ")";
			}
			else
			{
				Title = "Simple Photo Tagger (Limited Evaluation Version)";
			}
		}

		void ButtonEnterLicense_Click(object sender, RoutedEventArgs e)
		{
			Window2 w2 = new Window2();
			w2.Owner = this;
			w2.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			// The dialog is modal; focus returns to the caption box only after it closes.
			w2.ShowDialog();
			TextBoxCaption.Focus();
		}

		void ButtonRemoveKeywordFromImage_Click(object sender, RoutedEventArgs e)
		{
			if (CurrentImageData != null)
			{
				// Only the current image's keyword list changes; the stored keyword list is left
				// as it is.
				CurrentImageData.Keywords.Remove((string)ListBoxKeywordsInImage.SelectedItem);
			}
			TextBoxCaption.Focus();
		}

		void ButtonRemoveKeywordFromList_Click(object sender, RoutedEventArgs e)
		{
			// ObservableCollection.Remove leaves the list unchanged when the selection is not in
			// it, and the settings are saved either way.
			defaultSettings.Keywords.Remove((string)ListBoxKeywordsStored.SelectedItem);
			defaultSettings.Save();
		}

		void TextBoxNewKeyword_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Empty text and keywords already stored are ignored, but the box is cleared in
				// every case; Handled keeps this Enter from bubbling to the window's KeyUp.
				if (TextBoxNewKeyword.Text.Length >  0 && !defaultSettings.Keywords.Contains(TextBoxNewKeyword.Text))
				{
					defaultSettings.Keywords.Add(TextBoxNewKeyword.Text);
					defaultSettings.Save();
				}
				TextBoxNewKeyword.Text = string.Empty;
				e.Handled = true;
			}
		}

		void ListBoxKeywordsStored_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Uses the licence state at the time of the click, not the value captured in the
			// constructor.
			bool hasLicense = Signature.Find(X, Y);
			if (!hasLicense)
			{
				// unlicensed users can't save
				return;
			}
			string keyword = (string)ListBoxKeywordsStored.SelectedItem;
			// The Contains test keeps a keyword from being added to the same image twice.
			if (CurrentImageData != null && !CurrentImageData.Keywords.Contains(keyword))
			{
				CurrentImageData.Keywords.Add(keyword);
			}
			TextBoxCaption.Focus(); // needed or else window will remember double click and resize next time
		}

		void ListBoxFoundPictures_MouseUp(object sender, MouseButtonEventArgs e)
		{
			TextBoxCaption.Focus();
			TextBoxCaption.CaretIndex = TextBoxCaption.Text.Length;
		}

		void ButtonReloadAll_Click(object sender, RoutedEventArgs e)
		{
			LoadFolder(defaultSettings.LastFolder);
			TextBoxCaption.Focus();
		}

		void ButtonNoExistingCaption_Click(object sender, RoutedEventArgs e)
		{
			if (ImageFileCollector == null)
			{
				return; // before user has selected a folder
			}
			// The collector's list is pruned, so the count text, the list source and the current
			// image are all refreshed from it afterwards.
			ImageFileCollector.RemoveImagesWithMetadata();
			SetPicturesFoundText();
			// now grab the first picture
			CurrentImageData = ImageFileCollector.GetNextImage();
			ListBoxFoundPictures.ItemsSource = ImageFileCollector.ImageFiles;
			ListBoxFoundPictures.SelectedItem = CurrentImageData;
			TextBoxCaption.Focus();
		}


		void ListBoxLast10Captions_MouseUp(object sender, MouseButtonEventArgs e)
		{
			TextBoxCaption.Text = (string) ListBoxLast10Captions.SelectedItem;
			TextBoxCaption.Focus();  // so that we can continue typing
			TextBoxCaption.CaretIndex = TextBoxCaption.Text.Length; //  put cursor at end
		}

		void ButtonSelectFolder_Click(object sender, RoutedEventArgs e)
		{
			using (FolderBrowserDialog fbd = new FolderBrowserDialog())
			{
				fbd.Description = "Select a folder with pictures to comment on";
				fbd.ShowNewFolderButton = false;
				// The dialog opens in the last folder if it still exists; with no stored folder it
				// opens in My Pictures, so an empty LastFolder passes the first test as false and
				// takes the second branch.
				if (System.IO.Directory.Exists(defaultSettings.LastFolder))
				{
					fbd.SelectedPath =  defaultSettings.LastFolder;
				}
				if (defaultSettings.LastFolder == null || defaultSettings.LastFolder.Length == 0)
				{
					fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
				}
				if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// LoadImages also records the chosen folder as LastFolder, which is what
					// Ctrl+P/N/U/D navigate from.
					LoadFolder(fbd.SelectedPath);
					defaultSettings.Save();
				}
				TextBoxCaption.Focus();
			}
		}

		void LoadFolder(string folder)
		{
			LoadImages(folder);
		}

		/// <summary>
		/// TagCurrentImage must run before GetNextImage so the typed caption goes to the image it
		/// was typed for and not the next one. The buttons are refreshed from CanGoNext and
		/// CanGoPrevious, which is also what ends the Ctrl+G loop.
		/// </summary>
		void GoNextImage()
		{
			if (ImageFileCollector == null)
			{
				return; // before user has selected a folder
			}
			ListBoxFoundPictures.SelectedValue = null; // to increase speed while adding a new caption
			
			// save off the caption
			TagCurrentImage();
			// choose the next image
			CurrentImageData = ImageFileCollector.GetNextImage();
			ListBoxFoundPictures.SelectedValue = CurrentImageData;
			ListBoxFoundPictures.ScrollIntoView(CurrentImageData);
			TextBoxCaption.Focus(); // focus back to this so you can type a new caption
			ButtonPreviousPicture.IsEnabled = ImageFileCollector.CanGoPrevious;
			ButtonNextPicture.IsEnabled = ImageFileCollector.CanGoNext;
		}

		/// <summary>
		/// Mirrors GoNextImage: the current image is saved first, then the collector steps back one
		/// image.
		/// </summary>
		void GoPreviousImage()
		{
			if (ImageFileCollector == null)
			{
				return; // before user has selected a folder
			}
			ListBoxFoundPictures.SelectedValue = null; // to increase speed while adding a new caption

			// save off the caption
			TagCurrentImage();
			// choose the previous image
			CurrentImageData = ImageFileCollector.GetPreviousImage();
			ListBoxFoundPictures.SelectedValue = CurrentImageData;
			ListBoxFoundPictures.ScrollIntoView(CurrentImageData);
			TextBoxCaption.Focus(); // focus back to this so you can type a new caption
			ButtonPreviousPicture.IsEnabled = ImageFileCollector.CanGoPrevious;
			ButtonNextPicture.IsEnabled = ImageFileCollector.CanGoNext;
		}


		void ButtonPreviousPicture_Click(object sender, RoutedEventArgs e)
		{
			GoPreviousImage();
		}

		void ButtonNextPicture_Click(object sender, RoutedEventArgs e)
		{
			GoNextImage();
		}

		/// <summary>
		/// Set only by KeyDown in the caption box and cleared on the matching KeyUp, so an Enter
		/// released after focus has moved elsewhere does not advance.
		/// </summary>
		bool wasEnterDownOnCaption = false;
		void TextBoxCaption_KeyDown(object sender, KeyEventArgs e)
		{
			// Because caption editing is on a TextBox without AcceptReturn set to true
			// pressing Enter there normally puts the focus on the next control on the form which is a Button
			// then the form Key Enter event is raised when the key is released, if you press and hold
			// Enter then it goes to the next picture over and over, which I don't want. If you type a caption
			// then press Enter once fast, I don't want the Button click to raise another image change.
			// So, we do both Form and TextBox processing on Key Down / Key Up with a flag set that was Enter pressed
			// in the TextBox, which should always be enabled.
			if (e.Key == Key.Return)
			{
				wasEnterDownOnCaption = true;
			}
		}

		void TextBoxCaption_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return && wasEnterDownOnCaption)
			{
				wasEnterDownOnCaption = false;
				GoNextImage();
			}
		}

		void Window1_KeyUp(object sender, KeyEventArgs e)
		{
			// The window-level KeyUp also receives keys bubbling up from child controls that did
			// not set Handled; Next and Prior are Page Down and Page Up.
			if (e.Key == Key.Next || e.Key == Key.Down)
			{
				GoNextImage();
				e.Handled = true;
			}
			if (e.Key == Key.Prior || e.Key == Key.Up)
			{
				GoPreviousImage();
				e.Handled = true;
			}
			if (e.Key == Key.Escape)
			{
				// clear any typed in caption
				TextBoxCaption.Text = string.Empty;
				e.Handled = true;
			}

			// Hot keys implemented for Ctrl+L, Ctrl+N, Ctrl+P, Ctrl+U, Ctrl+D, Ctrl+H, Ctrl+G
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				if (e.Key == Key.L)
				{
					//  type the last caption again, so you can edit it
					TextBoxCaption.Text = defaultSettings.LastCaption;
					// put cursor at end
					TextBoxCaption.CaretIndex = TextBoxCaption.Text.Length;
					e.Handled = true;
				}
				if (e.Key == Key.P || e.Key == Key.N)
				{
					// previous or next directory
					// current directory is LastFolder
					DirectoryInfo di = Directory.Exists(defaultSettings.LastFolder) ? Directory.GetParent(defaultSettings.LastFolder) : null;
					if (di != null)
					{
						DirectoryInfo[] dirsInfo = di.GetDirectories();
						int index = 0;
						bool found = false;
						do
						{
							if (dirsInfo[index].FullName == defaultSettings.LastFolder)
							{	// found it, do the next one if there is another dir
								found = true;
								break; // the value of index is now the current directory
							}
							index++;
						} while (!found && index < dirsInfo.GetLength(0));
						if (found)
						{
							if (e.Key == Key.P && index > 0)
							{
								LoadFolder(dirsInfo[index - 1].FullName);
							}
							if (e.Key == Key.N && index < dirsInfo.GetLength(0) - 1)
							{
								LoadFolder(dirsInfo[index + 1].FullName);
							}
						}
					}
					e.Handled = true;
				}
				if (e.Key == Key.U)
				{
					// we are the current one, get the parent, go there
					DirectoryInfo di = defaultSettings.LastFolder.Length > 0 ? Directory.GetParent(defaultSettings.LastFolder) : null;
					if (di != null)
					{
						LoadFolder(di.FullName);
					}
					e.Handled = true;
				}
				if (e.Key == Key.D)
				{
					// current directory is LastFolder
					string[] subfolders = Directory.Exists(defaultSettings.LastFolder) ? Directory.GetDirectories(defaultSettings.LastFolder) : new string[0];
					if (subfolders.GetLength(0) > 0)
					{
						LoadFolder(subfolders[0]);
					}
					e.Handled = true;
				}
				if (e.Key == Key.H)
				{
					// Reapplies the image's existing first comment and keywords without reading
					// the caption box; unlike the other hot keys it does not set Handled.
					RetagCurrentImage();
				}
				if (e.Key == Key.G)
				{
					// next n images, stop at end if at end
					while (ImageFileCollector != null && ButtonNextPicture.IsEnabled)
					{
						// Each pass retags and then advances; GoNextImage also saves any typed
						// caption or dirty keywords before moving. The loop stops once
						// ButtonNextPicture becomes disabled at the last image.
						RetagCurrentImage();
						GoNextImage();
					}
					// The last image is reached by the final GoNextImage but not retagged inside
					// the loop, so it is handled here.
					RetagCurrentImage();
				}
			}
		}

		/// <summary>
		/// The image's first existing comment, or an empty string if it has none, is passed through
		/// SetAllComments. The result is stored both in the collector and as CurrentImageData.
		/// CurrentImageData is only ever set from a collector, so a non-null value here means the
		/// collector exists.
		/// </summary>
		void RetagCurrentImage()
		{
			if (CurrentImageData == null)
			{ // no current data
				return;
			}
			// apply current stuff to all the other images
			string newCaption = CurrentImageData.Comments.Count > 0 ? CurrentImageData.Comments[0] : string.Empty;
			// make sure the keywords are right, too
			ImageData newImgData = tl.SetAllComments(CurrentImageData, newCaption);
			ImageFileCollector.SetCurrentImageData(newImgData);
			CurrentImageData = newImgData;
			ListBoxFoundPictures.SelectedValue = CurrentImageData;
		}

		void TagCurrentImage()
		{
			if (CurrentImageData == null)
			{ // no current data
				return;
			}
			// come from current tagged info
			string newCaption = TextBoxCaption.Text;
			// allow keyword changes to count as a new save
			if (newCaption.Length > 0 || CurrentImageData.IsDirty)
			{
				// invalidate it so that it will reload when it comes back around
				CurrentImageData.LargeThumb = null;
				ImageData newImgData = tl.SetAllComments(CurrentImageData, newCaption);
	
				// now this new image should get written to the place where it belongs
				this.ImageFileCollector.SetCurrentImageData(newImgData);
				// Only non-empty captions become the LastCaption used by Ctrl+L and enter the
				// recent list.
				if (newCaption.Length > 0)
				{
					// store this new caption into recent captions
					AddToRecentCaptions(newCaption);
					defaultSettings.LastCaption = newCaption;
				}
			}
			// make sure the text box is clear
			TextBoxCaption.Text = string.Empty;
		}

		/// <summary>
		/// Keeps at most 10 distinct captions, oldest at index 0. Adding an 11th drops index 0, so
		/// captions 1 to 11 leave 2 to 11. A repeated caption is not moved to the end.
		/// </summary>
		void AddToRecentCaptions(string comment)
		{
			if (!defaultSettings.RecentCaptions.Contains(comment))
			{
				defaultSettings.RecentCaptions.Add(comment);
				if (defaultSettings.RecentCaptions.Count > 10)
				{
					defaultSettings.RecentCaptions.RemoveAt(0);
				}
			}
			defaultSettings.Save();
		}

		/// <summary>
		/// The saved Rect is restored in Window1_Loaded whenever its width is non-zero.
		/// </summary>
		void Window1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// save where the user wants the window to be
			defaultSettings.LastWindowPos = new Rect(Left, Top, Width, Height);
			defaultSettings.Save();
		}

		/// <summary>
		/// These sizes pair with the window widths that ImageCurrent_MouseUp sets and that
		/// Window1_SizeChanged tests.
		/// </summary>
		void MakeSmallLayout()
		{
			ImageCurrent.Width = 640;
			ImageCurrent.Height = 480;
			ListBoxImageComments.MaxWidth = 380;
		}

		void MakeLargeLayout()
		{
			ImageCurrent.Width = 800;
			ImageCurrent.Height = 600;
			ListBoxImageComments.MaxWidth = 530;
		}

		/// <summary>
		/// A click toggles the window between 1000x890 with the small layout and 1152x966 with the
		/// large one; the 1100 threshold lies between the two widths.
		/// </summary>
		void ImageCurrent_MouseUp(object sender, MouseButtonEventArgs e)
		{
			// when previously full size, now make smaller
			if (Width > 1100)
			{
				MakeSmallLayout();
				Width = 1000;
				Height = 890;
			}
			else
			{	// previously small, now make it larger
				// for smallest size: 1280x800, keep a 26 pixel margin all around
				MakeLargeLayout();
				Width = 1152;
				Height = 966;
			}
		}

		void Window1_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Widths from 1091 to 1170 and up to 645 change nothing, so the current layout holds
			// in those bands. Example: the 1152 width set by a click falls in the band, so the
			// large layout that click chose is kept.
			if (Width <= 1090 && Width > 645)
			{
				MakeSmallLayout();
			}
			if (Width > 1170)
			{
				MakeLargeLayout();
			}
		}

		void Window1_Loaded(object sender, RoutedEventArgs e)
		{
			// if on netbooks and small laptops, make the width smaller
			// you don't always need to to a huge size image
			if (SystemParameters.PrimaryScreenHeight < GridMain.ActualHeight + SystemParameters.MenuBarHeight + SystemParameters.BorderWidth * 2)
			{
				// on a machine with less than 727 vertical,
				//  so use the widest you can possibly display at 1024x600
				//  on those machines which are more pixel dense and width/height is not the same pixels as 1024x600
				//  we'll allow the vertical to be cropped off some.
				ImageCurrent.Width = 640;
				ImageCurrent.Height = 480;
				ListBoxImageComments.MaxWidth = 380;
				SizeToContent = System.Windows.SizeToContent.Manual;
				MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight - 10;
				Height = 760;
				Width = 1024;
				Top = 0;
				Left = 0;
			}

			// now see if the user stores an old position from last time
			Rect r = defaultSettings.LastWindowPos;
			// A zero width means no position has been saved yet. Otherwise the saved position
			// overrides the size chosen above, and SizeChanged is called directly, which is safe
			// because it ignores its arguments.
			if (r.Width != 0)
			{
				SizeToContent = System.Windows.SizeToContent.Manual;
				Top = r.Top;
				Left = r.Left;
				Height = r.Height;
				Width = r.Width;
				Window1_SizeChanged(null,null); // convince the window sizing to take effect
			}


			// The folder load runs last, after the window size is settled.
			Reload();

		}

		void LoadImages(string folder)
		{
			// A folder that does not exist changes nothing: the collector, list, LastFolder and
			// buttons all keep their previous state.
			if (System.IO.Directory.Exists(folder))
			{
				// The licence result is checked once and passed to the collector when it is
				// created; a folder loaded before a licence is entered keeps that value.
				ImageFileCollector = new ImageFileCollector(folder, tl, Signature.Find(X,Y));
				CurrentImageData = ImageFileCollector.GetNextImage();
				TextBlockCurrentFolder.Text = folder;
				defaultSettings.LastFolder = folder;
				defaultSettings.Save();
				// The first image is fetched before the list is bound so that it can be selected
				// and scrolled into view right away.
				ListBoxFoundPictures.ItemsSource = ImageFileCollector.ImageFiles;
				ListBoxFoundPictures.SelectedValue = CurrentImageData;
				ListBoxFoundPictures.ScrollIntoView(CurrentImageData);
				SetPicturesFoundText();
				ButtonNextPicture.IsEnabled = ImageFileCollector.CanGoNext;
				ButtonPreviousPicture.IsEnabled = ImageFileCollector.CanGoPrevious;

			}
		}

		void SetPicturesFoundText()
		{
			// Shows the collector's current list size against the folder total, for example
			// "Pictures loaded: 12 of 40".
			TextBlockPicturesFound.Text = "Pictures loaded: " + ImageFileCollector.ImageFiles.Count.ToString()
				+ " of " + ImageFileCollector.TotalNumberOfImagesInFolder;
		}

		/// <summary>
		/// Reopens LastFolder; if that folder no longer exists, nothing is loaded and the window
		/// stays empty.
		/// </summary>
		public void Reload()
		{
			string folder = defaultSettings.LastFolder;
			if (System.IO.Directory.Exists(folder))
			{
				LoadImages(folder);
			}
		}
	}
}
