namespace Teltevex.Installer
{
	public enum FolderIcons
	{
		None = 0,

		Bin = 165,

		Project = 149,

		Section = 126,

		Images = 127,

		Styles = 161,

		BackOffice = 13,

		Reports = 166,

		/// <summary>
		/// Reports and Data share the value 166, so they compare equal and cannot be told apart
		/// once stored.
		/// </summary>
		Data = 166,

		Projects = 150,

		Plugins = 88,

		Fonts = 38
	}
}
