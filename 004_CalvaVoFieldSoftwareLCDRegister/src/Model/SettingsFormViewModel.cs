/*
 * Persists the chosen COM port as XML in a per-user application data file. LoadFromFile returns
 * null when the file is absent or anything fails while reading, which leaves the caller to supply
 * a default. Save replaces the file and reports any failure in a dialog shown on the given
 * synchronizer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using CommonView = CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.LCDRegister.Model
{
	public class SettingsFormViewModel : SynchronizedBaseEntity
	{
		string comPort;

		public string ComPort
		{
			get { return this.comPort; }
			set { this.Set(ref this.comPort, value, "ComPort"); }
		}

		public static FileInfo GetSettingsFileInfo()
		{
			// The folder is named from the assembly title with " | " replaced by "-", so a title
			// "A | B" yields a folder named "A-B".
			return FileInfoExtensions.EnsureFileLocation(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ALLEDEX_APP_DATA", AssemblyExtensions.GetTitle().Replace(" | ", "-"), "settings.xml" });
		}

		public static SettingsFormViewModel LoadFromFile()
		{
			SettingsFormViewModel viewModel = null;
			var info = GetSettingsFileInfo();
			if (info.Exists)
			{
				try
				{
					var xmlSerializer = new XmlSerializer(typeof (SettingsFormViewModel));
					using (var fileStream = info.OpenRead())
					{
						using (var reader = XmlReader.Create(fileStream))
						{
							viewModel = (SettingsFormViewModel) xmlSerializer.Deserialize(reader);
							fileStream.Close();
						}
					}
				}
				catch
				{
				}
			}
			return viewModel;
		}

		public void Save(ISynchronizer synchronizer)
		{
			try
			{
				var info = GetSettingsFileInfo();
				var dirInfo = info.Directory;
				// The folder may not exist on first save, and FileStream cannot create missing
				// directories.
				if (!dirInfo.Exists)
				{
					dirInfo.Create();
				}
				var xmlSerializer = new XmlSerializer(typeof (SettingsFormViewModel));
				// FileMode.Create replaces any existing file rather than appending to it.
				using (var fileStream = new FileStream(info.FullName, FileMode.Create))
				{
					using (var writer = XmlWriter.Create(fileStream, new XmlWriterSettings {Indent = true}))
					{
						xmlSerializer.Serialize(writer, this);
					}
				}
			}
			catch
			{
				CommonView.TextDialog.ShowOn(synchronizer, "An unexpected error was encountered saving the settings.", "Unexpected Error Encountered", CommonView.TextDialogButtons.Ok);
			}
		}
	}
}
