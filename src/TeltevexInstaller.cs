/*
 * Runs an install or a removal chosen by the command-line arguments and shows InstallerForm with
 * the installer XML. Main reads the mode from the arguments, then loads the XML from Installer.xml
 * beside the executable when installing, or from stored uninstall data when removing. It checks
 * the root element before opening the dialog. The static flags are shared with RegisterForm, which
 * reads them for its layout and captions and clears Restart when Close is chosen. After the
 * dialog, a removal runs SelfDelete, and an install may start the program named by Restart.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Teltevex.Installer.Registration;

namespace Teltevex.Installer
{
	class TeltevexInstaller
	{
		public static bool Silent = false;
		public static bool Update = false;
		public static bool Install = true;
		/// <summary>
		/// Path of a program to start once the dialog closes. It stays null unless the dialog code
		/// sets it.
		/// </summary>
		public static string Restart = null;

		public static void Error(string Message)
		{
			// Silent runs write to the event log under the installer's source name instead of
			// showing a box, and any failure to write is ignored.
			if (Silent)
			{
				try
				{
					EventLog.WriteEntry("Teltevex Installer", Message, EventLogEntryType.Error);
				}
				catch { }
			}
			else
			{
				MessageBox.Show(Message, "Teltevex Installer", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		public static void SelfDelete()
		{
			// The Webskape folder is only removed once it has no subfolders left.
			string ProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Webskape";
			if (Directory.Exists(ProgramFiles))
			{
				try
				{
					if (Directory.GetDirectories(ProgramFiles).Length == 0)
					{
						string Exe = ProgramFiles + @"\Installer.exe";
						if (File.Exists(Exe))
						{
							// Setting the attributes to Normal clears flags such as read-only, so
							// the executable can be deleted below.
							File.SetAttributes(Exe, FileAttributes.Normal);
						}
						
						Reg.DeleteM(@"Installer\Installer");

						// A running executable cannot delete itself, so when this process is that
						// copy, a hidden batch file does the deletion. Each file gets its own
						// retry loop, for example Repeat0 for the first file, which repeats del
						// until the file is gone once this process has exited.
						if (Application.ExecutablePath.ToLower() == Exe.ToLower())
						{
							string BatchFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\uninws.bat";
							string Script = "";
							string[] Files = Directory.GetFiles(ProgramFiles);
							for (int i = 0; i < Files.Length; i++)
							{
								Script += ":Repeat" + i + "\r\ndel \"" + Files[i] + "\"\r\nif exist \"" + Files[i] + "\" goto Repeat" + i + "\r\n";
							}

							// At the end, the batch file removes the startup folder and then
							// deletes itself.
							Script += "rmdir \"" + Application.StartupPath + "\"\r\n" + "del \"" + BatchFile + "\"\r\n";
							StreamWriter output = new StreamWriter(BatchFile);
							output.WriteLine(Script);
							output.Close();

							ProcessStartInfo cmd = new ProcessStartInfo(BatchFile);
							cmd.WindowStyle = ProcessWindowStyle.Hidden;
							Process.Start(cmd);
						}
						else
						{
							Directory.Delete(ProgramFiles, true);
						}
					}

					// This returns even when the folder still had subfolders. The x86 location is
					// only tried when this folder is missing or an exception was caught.
					return;
				}
				catch { }
			}

			
			// The same steps are repeated for the 32-bit Program Files location.
			string ProgramFilesx86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + @"\Webskape";
			if (Directory.Exists(ProgramFilesx86))
			{
				try
				{
					if (Directory.GetDirectories(ProgramFilesx86).Length == 0)
					{
						string Exe = ProgramFilesx86 + @"\Installer.exe";
						if (File.Exists(Exe))
						{
							File.SetAttributes(Exe, FileAttributes.Normal);
						}

						Reg.DeleteM(@"Installer\Installer");

						if (Application.ExecutablePath.ToLower() == Exe.ToLower())
						{
							string BatchFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\uninws.bat";
							string Script = "";
							string[] Files = Directory.GetFiles(ProgramFilesx86);
							for (int i = 0; i < Files.Length; i++)
							{
								Script += ":Repeat" + i + "\r\ndel \"" + Files[i] + "\"\r\nif exist \"" + Files[i] + "\" goto Repeat" + i + "\r\n";
							}

							Script += "rmdir \"" + Application.StartupPath + "\"\r\n" + "del \"" + BatchFile + "\"\r\n";
							StreamWriter output = new StreamWriter(BatchFile);
							output.WriteLine(Script);
							output.Close();

							ProcessStartInfo cmd = new ProcessStartInfo(BatchFile);
							cmd.WindowStyle = ProcessWindowStyle.Hidden;
							Process.Start(cmd);
						}
						else
						{
							Directory.Delete(ProgramFilesx86, true);
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Windows Forms requires the main thread to run in a single-threaded apartment.
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				// Unhandled exceptions on the UI thread go through Error, so silent runs log them
				// instead of showing a box.
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

				string Installer = null;
				string Name = null;
				string Logo = null;
				Version Version = new Version(1, 0);

				if (args.Length > 0)
				{
					for (int i = 0; i < args.Length; i++)
					{
						if (args[i].StartsWith("/Remove:"))
						{
							TeltevexInstaller.Install = false;
							// The text after the 8-character "/Remove:" prefix is the product
							// name, so "/Remove:Shop" gives "Shop". /Update makes the run silent
							// and marks it as an update, which changes the form title.
							Name = args[i].Substring(8);
						}
						if (args[i].StartsWith("/Update"))
						{
							TeltevexInstaller.Silent = true;
							TeltevexInstaller.Update = true;
						}
					}
				}

				// setup install
				if (TeltevexInstaller.Install)
				{
					// Installing needs Installer.xml beside the executable, and without it the run
					// ends with an error.
					if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"\Installer.xml"))
					{
						Installer = Path.GetDirectoryName(Application.ExecutablePath) + @"\Installer.xml";
					}
					else
					{
						Error("Unable to locate installation file.");
						return 0;
					}
				}

				// This check applies in both modes, and a false result ends the run before any XML
				// is read.
				if (Reg.Test() == false)
				{
					Error("Security Error.\r\n\r\nWindows will not allow this account to remove software.\r\nContact your system administrator.");
					return 0;
				}

				XmlDocument InstallXml = new XmlDocument();
				if (TeltevexInstaller.Install)
				{
					InstallXml.Load(Installer);
				}
				else
				{
					// The uninstall XML is read under "Teltevex " plus the name, and the "ZALDETO
					// " key is tried when that value is empty.
					string UninstallXml = Tools.ReadM("Teltevex " + Name, "UninstallXml");
					if (string.IsNullOrEmpty(UninstallXml))
					{
						UninstallXml = Tools.ReadM("ZALDETO " + Name, "UninstallXml");
					}
					InstallXml.LoadXml(UninstallXml);
				}

				if (InstallXml.DocumentElement.Name == "installer")
				{
					// The name in the XML replaces any name given with /Remove. A missing name
					// attribute throws, and the outer catch handles it.
					Name = InstallXml.DocumentElement.Attributes["name"].Value;

					if (InstallXml.DocumentElement.Attributes["logo"] != null)
					{
						Logo = InstallXml.DocumentElement.Attributes["logo"].Value;
					}

					if (InstallXml.DocumentElement.Attributes["version"] != null)
					{
						// Version text such as "2.1" becomes the major and minor numbers drawn in
						// the title.
						Version = new Version(InstallXml.DocumentElement.Attributes["version"].Value);
					}

					InstallerForm NewForm = new InstallerForm(InstallXml, Version, Name, Logo);

					NewForm.ShowDialog();
				}
				else
				{
					Error("Unknown installer type.");
					return 0;
				}

				// self delete if uninstalling
				if (!TeltevexInstaller.Install)
				{
					SelfDelete();
				}
				else if (TeltevexInstaller.Restart != null)
				{
					// The program is only started when no process named "Teltevex " plus the
					// product name is running, and a failure to start it is ignored.
					if (Process.GetProcessesByName("Teltevex " + Name).Length == 0)
					{
						try
						{
							ProcessStartInfo cmd = new ProcessStartInfo(TeltevexInstaller.Restart);
							Process.Start(cmd);
						}
						catch { }
					}
				}
			}
			catch (Exception ex)
			{
				// Any other failure, such as malformed XML, is shown in a message box even in
				// silent mode.
				MessageBox.Show(ex.ToString());
			}

			return 0;
		}

		private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			TeltevexInstaller.Error(e.Exception.Message);
		}
	}



	/// <summary>
	/// Copies a font file into the Windows Fonts folder and registers it with GDI.
	/// </summary>
	public class InstallFont
	{
		[DllImport("gdi32.dll", EntryPoint="CreateScalableFontResource")]
		public static extern bool CreateScalableFontResource(uint fdwHidden, string lpszFontRes, string lpszFontFile, string lpszCurrentPath);
		[DllImport("gdi32.dll", EntryPoint="AddFontResource")]
		public static extern int AddFontResource(string lpszFilename);

		public static void Install(string Filename)
		{
			// Every failure is swallowed, so a font that cannot be copied or registered is skipped
			// without notice.
			try
			{
				string FontPath = Environment.GetFolderPath(Environment.SpecialFolder.System);
				int Pos = FontPath.LastIndexOf('\\');

				// The Fonts folder is taken to sit beside the system folder, so
				// C:\Windows\system32 gives C:\Windows\Fonts\.
				FontPath = FontPath.Substring(0, Pos + 1) + @"Fonts\";

				Pos = Filename.LastIndexOf('\\');
				// A Filename without a backslash is ignored. A font that is already in the Fonts
				// folder is neither copied nor registered again.
				if (Pos > -1)
				{
					string NewFilename = FontPath + Filename.Substring(Pos + 1);
					if (!File.Exists(NewFilename))
					{
						File.Copy(Filename, NewFilename, true);
					}
					else
					{
						return;
					}

					Pos = Filename.LastIndexOf('.');
					if (Pos > -1)
					{
						string Ext = Filename.Substring(Pos + 1).ToLower();
						if (Ext == "ttf")
						{
							// For a .ttf in any letter case, a .fot resource is built beside the
							// source file, not beside the copy, and that resource is registered
							// instead. If the .fot already exists or cannot be created, the copied
							// font file is registered directly.
							string fotfile = Filename.Substring(0, Pos) + ".fot";
							if (!File.Exists(fotfile))
							{
								if (CreateScalableFontResource(0, fotfile, NewFilename, string.Empty))
								{
									AddFontResource(fotfile);
									return;
								}
							}
						}
					}

					AddFontResource(NewFilename);
				}
			} 
			catch { };
		}
	}
}
