using System;
using System.Windows.Forms;

namespace Teltevex.Installer
{
	/// <summary>
	/// Install and Remove both take the owning form and return a bool result.
	/// </summary>
	public interface IInstallerItem
	{
		string Name
		{
			get;
		}

		Version Version
		{
			get;
		}

		string Description
		{
			get;
		}

		bool Install(Form OwnerForm, bool Update);

		bool Remove(Form OwnerForm);
	}
}
