using System.Xml;

namespace Teltevex.Installer
{
	public struct InstallerReg
	{
		public string Key;

		public string Value;

		/// <summary>
		/// A missing key or value attribute leaves that field null, not empty.
		/// </summary>
		public InstallerReg(XmlNode N)
		{
			if (N.Attributes["key"] != null)
				Key = N.Attributes["key"].Value;
			else
				Key = null;

			if (N.Attributes["value"] != null)
				Value = N.Attributes["value"].Value;
			else
				Value = null;
		}
	}
}
