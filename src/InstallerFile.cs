using System.Xml;

namespace Teltevex.Installer
{
	public struct InstallerFile
	{
		public bool Shortcut;

		public bool Hidden;

		public bool Background;

		public bool Icon;

		public string Url;

		public string OSMode;

		public string AutoStart;

		public bool Folder;

		public InstallerFile(XmlNode N)
		{
			// Folder depends only on the element name; every other element reads the same
			// attributes with Folder false.
			Folder = (N.Name == "folder");

			// Flags match only the exact string "true"; any other value, including "True", reads
			// as false.
			if (N.Attributes["shortcut"] != null)
				Shortcut = (N.Attributes["shortcut"].Value == "true");
			else
				Shortcut = false;

			// Missing string attributes stay null.
			if (N.Attributes["autostart"] != null)
				AutoStart = N.Attributes["autostart"].Value;
			else
				AutoStart = null;

			if (N.Attributes["hidden"] != null)
				Hidden = (N.Attributes["hidden"].Value == "true");
			else
				Hidden = false;

			if (N.Attributes["icon"] != null)
				Icon = (N.Attributes["icon"].Value == "true");
			else
				Icon = false;

			if (N.Attributes["background"] != null)
				Background = (N.Attributes["background"].Value == "true");
			else
				Background = false;

			if (N.Attributes["url"] != null)
				Url = N.Attributes["url"].Value;
			else
				Url = null;

			if (N.Attributes["osmode"] != null)
				OSMode = N.Attributes["osmode"].Value;
			else
				OSMode = null;
		}
	}
}
