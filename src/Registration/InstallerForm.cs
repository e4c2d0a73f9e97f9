using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

using Teltevex.Installer;

namespace Teltevex.Installer.Registration
{
	public class InstallerForm : RegisterForm
	{
		XmlDocument InstallXml;

		// Package beside the installer, and the folder it is installed to
		string Source = Path.GetDirectoryName(Application.ExecutablePath) + @"\Files\";
		string Folder;

		string Run = @"Machine\SOFTWARE\Microsoft\Windows\CurrentVersion\Run\";

		public InstallerForm(XmlDocument NewInstallXml, Version NewVersion, string NewName, string NewLogo) : base(NewName, NewVersion, false, NewLogo)
		{
			InstallXml = NewInstallXml;
			Folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Webskape\" + NewName;
		}

		public override void LoadPage(int Page)
		{
			// Welcome page, skipped when silent
			if (Page == 1 && !TeltevexInstaller.Silent)
			{
				Next.Visible = true;
				if (TeltevexInstaller.Install)
					Next.Text = "Install";
				else
					Next.Text = "Remove";
				return;
			}

			Next.Visible = false;
			Previous.Visible = false;
			AllowCancel = false;

			Status.Maximum = InstallXml.DocumentElement.ChildNodes.Count + 1;
			Status.Value = 0;
			Status.Visible = true;

			try
			{
				Tools.Close("Teltevex " + Name);

				if (TeltevexInstaller.Install)
				{
					InstallFiles();
					StatusText = Name + " has been installed.";
				}
				else
				{
					RemoveFiles();
					StatusText = Name + " has been removed.";
				}
			}
			catch (Exception ex)
			{
				if (TeltevexInstaller.Silent)
					TeltevexInstaller.Error(ex.Message);

				SetError(ex.Message);
				return;
			}

			Finished();
		}

		public override void DrawPage(Graphics Canvas, int Page)
		{
			if (StatusText == null)
				DrawText(Canvas, Copy);
			else
				DrawText(Canvas, StatusText, 110);
		}

		void InstallFiles()
		{
			string DisplayIcon = null;

			Directory.CreateDirectory(Folder);

			foreach (XmlNode N in InstallXml.DocumentElement.ChildNodes)
			{
				if (N.Name == "file" || N.Name == "folder")
				{
					InstallerFile Item = new InstallerFile(N);
					string FileName = N.Attributes["name"].Value;
					string Target = Folder + @"\" + FileName;

					StatusText = "Installing " + FileName;

					if (Item.Folder)
						CopyFolder(Source + FileName, Target);
					else
						CopyFile(Source + FileName, Target);

					if (Item.Hidden)
						File.SetAttributes(Target, FileAttributes.Hidden);

					if (Item.Shortcut)
						Tools.Save(Shortcut(FileName), "[InternetShortcut]\r\nURL=file:///" + Target);

					if (Item.Icon)
						DisplayIcon = Target;

					if (Item.AutoStart != null)
						Tools.CreateReg(Run + Item.AutoStart, Target);

					if (Item.OSMode != null)
						Reg.SetOSMode(Item.OSMode);

					if (Item.Url != null)
						Reg.SetHome(Name, Item.Url);

					if (Item.Background)
						TeltevexInstaller.Restart = Target;

					if (FileName.ToLower().EndsWith(".ttf"))
						InstallFont.Install(Target);
				}
				else if (N.Name == "reg")
				{
					InstallerReg Item = new InstallerReg(N);
					StatusText = "Writing " + Item.Key;
					Tools.CreateReg(Item.Key, Item.Value);
				}
				else if (N.Name == "association")
				{
					InstallerAssociation Item = new InstallerAssociation(N);
					StatusText = "Associating ." + Item.Ext;
					Tools.CreateAssociation(Item.Action, Item.Name, Item.Ext, Folder + @"\" + Item.Application, Folder + @"\" + Item.Icon, Item.Default);
				}

				Status.Value++;
			}

			// Register the installer, and this product with Windows
			StatusText = "Registering " + Name;

			string Exe = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Webskape\Installer.exe";
			if (Application.ExecutablePath.ToLower() != Exe.ToLower())
				CopyFile(Application.ExecutablePath, Exe);

			Reg.WriteM(@"Installer\Installer", Exe);

			string Product = "Teltevex " + Name;
			Tools.WriteM(Product, "DisplayName", Product);
			Tools.WriteM(Product, "DisplayVersion", Version.ToString());
			Tools.WriteM(Product, "UninstallString", "\"" + Exe + "\" /Remove:" + Name);
			Tools.WriteM(Product, "UninstallXml", InstallXml.OuterXml);
			if (DisplayIcon != null)
				Tools.WriteM(Product, "DisplayIcon", DisplayIcon);

			Status.Value++;
		}

		void RemoveFiles()
		{
			foreach (XmlNode N in InstallXml.DocumentElement.ChildNodes)
			{
				if (N.Name == "file" || N.Name == "folder")
				{
					InstallerFile Item = new InstallerFile(N);
					string FileName = N.Attributes["name"].Value;

					StatusText = "Removing " + FileName;

					if (Item.Shortcut)
						File.Delete(Shortcut(FileName));

					if (Item.AutoStart != null)
						Tools.RemoveReg(Run + Item.AutoStart, null);

					if (Item.OSMode != null)
						Reg.RemoveOSMode(Item.OSMode);

					if (Item.Url != null)
						Reg.RemoveHome(Name, Item.Url);
				}
				else if (N.Name == "reg")
				{
					InstallerReg Item = new InstallerReg(N);
					StatusText = "Removing " + Item.Key;
					Tools.RemoveReg(Item.Key, Item.Value);
				}
				else if (N.Name == "association")
				{
					InstallerAssociation Item = new InstallerAssociation(N);
					StatusText = "Removing ." + Item.Ext;
					Tools.RemoveAssociation(Item.Action, Item.Name);
				}

				Status.Value++;
			}

			StatusText = "Removing " + Folder;

			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);

			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Teltevex " + Name, false);
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\ZALDETO " + Name, false);

			Status.Value++;
		}

		string Shortcut(string FileName)
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Programs) + @"\" + Path.GetFileNameWithoutExtension(FileName) + ".url";
		}

		void CopyFile(string From, string To)
		{
			// an earlier version may have left it hidden
			if (File.Exists(To))
				File.SetAttributes(To, FileAttributes.Normal);

			File.Copy(From, To, true);
		}

		void CopyFolder(string From, string To)
		{
			Directory.CreateDirectory(To);

			foreach (string FileName in Directory.GetFiles(From))
				CopyFile(FileName, To + @"\" + Path.GetFileName(FileName));

			foreach (string SubFolder in Directory.GetDirectories(From))
				CopyFolder(SubFolder, To + @"\" + Path.GetFileName(SubFolder));
		}
	}
}
