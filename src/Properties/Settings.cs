/*
 * Declares the user-scoped settings kept between runs, each stored under a string key equal to its
 * property name. One shared instance is exposed through Default. Values read back as their
 * declared defaults until set, and only reach disk when Save is called, as the licence dialog does
 * after a valid key.
 */
using System.Collections.ObjectModel;
using System.Configuration;
using System.Windows;

namespace SimplePhotoTagger.Properties
{
	/// <summary>
	/// The user settings that Window1 keeps between runs
	/// </summary>
	public sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the instance so its members can be used from several threads.
		/// </summary>
		static Settings defaultInstance = (Settings) Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LastFolder
		{
			// The indexer key must match the property name exactly, or the attributes and the
			// stored value no longer line up.
			get { return (string) this["LastFolder"]; }
			set { this["LastFolder"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LastRunVersion
		{
			get { return (string) this["LastRunVersion"]; }
			set { this["LastRunVersion"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string User
		{
			get { return (string) this["User"]; }
			set { this["User"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string Key
		{
			get { return (string) this["Key"]; }
			set { this["Key"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LastCaption
		{
			get { return (string) this["LastCaption"]; }
			set { this["LastCaption"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0,0,0,0")]
		public Rect LastWindowPos
		{
			get { return (Rect) this["LastWindowPos"]; }
			set { this["LastWindowPos"] = value; }
		}

		[UserScopedSetting]
		public ObservableCollection<string> RecentCaptions
		{
			get { return (ObservableCollection<string>) this["RecentCaptions"]; }
			set { this["RecentCaptions"] = value; }
		}

		[UserScopedSetting]
		public ObservableCollection<string> Keywords
		{
			get { return (ObservableCollection<string>) this["Keywords"]; }
			set { this["Keywords"] = value; }
		}
	}
}
