using System.Windows.Forms;

namespace Teltevex.Installer.Registration
{
	/// <summary>
	/// Callback taking the owning form plus key, name, location and url, returning bool.
	/// </summary>
	public delegate bool Register(Form OwnerForm, string Key, string Name, string Location, string Url);
}
