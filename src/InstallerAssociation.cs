using System;
using System.Xml;

namespace Teltevex.Installer
{
	public struct InstallerAssociation
	{
		public bool Default;

		public string Name;
		
		public string Application;

		public string Icon;

		public string Action;

		public string Ext;

		public InstallerAssociation(XmlNode N)
		{
			// Only the exact lowercase string "true" sets Default; "True", "1" or a missing
			// attribute give false.
			if (N.Attributes["default"] != null)
				Default = (N.Attributes["default"].Value == "true");
			else
				Default = false;

			// Missing attributes become null rather than empty, matching a default-constructed
			// struct.
			if (N.Attributes["ext"] != null)
				Ext = N.Attributes["ext"].Value;
			else
				Ext = null;

			if (N.Attributes["name"] != null)
				Name  = N.Attributes["name"].Value;
			else
				Name = null;

			if (N.Attributes["application"] != null)
				Application = N.Attributes["application"].Value;
			else
				Application = null;
			
			if (N.Attributes["action"] != null)
				Action = N.Attributes["action"].Value;
			else
				Action = null;

			if (N.Attributes["icon"] != null)
				Icon = N.Attributes["icon"].Value;
			else
				Icon = null;
		}
	}
}
