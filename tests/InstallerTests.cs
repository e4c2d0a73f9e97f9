using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using Microsoft.Win32;
using Xunit;

namespace Teltevex.Installer.Tests
{
	// Runs Installer.exe under Mono, as README says, on a copy of the example package
	public class InstallerTests : IDisposable
	{
		static string Webskape = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Webskape";
		static string Folder = Webskape + @"\Example";
		static string Shortcut = Environment.GetFolderPath(Environment.SpecialFolder.Programs) + @"\Example.url";
		static string Uninstall = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Teltevex Example";
		static string Run = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
		static string Home = @"HKEY_CURRENT_USER\Software\Teltevex\Example";
		static string Command = @"HKEY_CLASSES_ROOT\Teltevex.Example\shell\open\command";
		static string Installer = @"HKEY_LOCAL_MACHINE\SOFTWARE\Teltevex\Installer";

		string Package = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string Events;

		public InstallerTests()
		{
			string Example = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example");

			Directory.CreateDirectory(Package + "/Files/Help");
			foreach (string FileName in Directory.GetFiles(Example, "*", SearchOption.AllDirectories))
				File.Copy(FileName, Package + FileName.Substring(Example.Length));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installer.exe"), Package + "/Installer.exe");

			Events = Package + "/Events";
		}

		public void Dispose()
		{
			Directory.Delete(Package, true);
			if (Directory.Exists(Local(Webskape)))
				Directory.Delete(Local(Webskape), true);
		}

		static string Local(string WindowsPath)
		{
			return WindowsPath.Replace('\\', Path.DirectorySeparatorChar);
		}

		void Start(string Exe, string Arguments)
		{
			ProcessStartInfo Info = new ProcessStartInfo("mono", "\"" + Exe + "\" " + Arguments);
			Info.UseShellExecute = false;
			Info.EnvironmentVariables["MONO_IOMAP"] = "all";
			Info.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Events;

			using (Process Installer = Process.Start(Info))
			{
				Assert.True(Installer.WaitForExit(60000));
			}
		}

		[Fact]
		public void UpdateInstallsThePackage()
		{
			Start(Package + "/Installer.exe", "/Update");

			Assert.Equal(File.ReadAllText(Package + "/Files/Example.bat"), File.ReadAllText(Local(Folder + @"\Example.bat")));
			Assert.True(File.Exists(Local(Folder + @"\Help\Index.txt")));
			Assert.True(File.Exists(Local(Webskape + @"\Installer.exe")));
			Assert.Contains("URL=file:///" + Folder + @"\Example.bat", File.ReadAllText(Local(Shortcut)));

			Assert.Equal(Folder + @"\Example.bat", Registry.GetValue(Run, "Teltevex Example", null));
			Assert.Equal("http://localhost/", Registry.GetValue(Home, "Home", null));
			Assert.Equal(Folder, Registry.GetValue(Home, "Folder", null));
			Assert.Equal(Folder + "\\Example.bat \"%1\"", Registry.GetValue(Command, "", null));
			Assert.Equal(Webskape + @"\Installer.exe", Registry.GetValue(Installer, "Installer", null));

			Assert.Equal("1.2", Registry.GetValue(Uninstall, "DisplayVersion", null));
			Assert.Equal(Folder + @"\Example.bat", Registry.GetValue(Uninstall, "DisplayIcon", null));
			Assert.Equal("\"" + Webskape + "\\Installer.exe\" /Remove:Example", Registry.GetValue(Uninstall, "UninstallString", null));

			XmlDocument Expected = new XmlDocument();
			Expected.Load(Package + "/Installer.xml");
			XmlDocument Saved = new XmlDocument();
			Saved.LoadXml((string)Registry.GetValue(Uninstall, "UninstallXml", null));
			Assert.Equal(Expected.OuterXml, Saved.OuterXml);
		}

		[Fact]
		public void UpdateLogsErrorsToTheEventLog()
		{
			// a file the package names is missing, then Installer.xml itself
			File.Delete(Package + "/Files/Example.bat");
			Start(Package + "/Installer.exe", "/Update");
			File.Delete(Package + "/Installer.xml");
			Start(Package + "/Installer.exe", "/Update");

			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Events);
			EventLogEntryCollection Entries = new EventLog("Application").Entries;

			Assert.Equal(2, Entries.Count);
			Assert.Equal("Teltevex Installer", Entries[0].Source);
			Assert.Equal(EventLogEntryType.Error, Entries[0].EntryType);
			Assert.Contains("Example.bat", Entries[0].Message);
			Assert.Equal("Unable to locate installation file.", Entries[1].Message);
		}

		[Fact]
		public void RemoveUndoesTheInstall()
		{
			Start(Package + "/Installer.exe", "/Update");
			Start(Local(Webskape + @"\Installer.exe"), "/Remove:Example /Update");

			Assert.False(Directory.Exists(Local(Webskape)));
			Assert.False(File.Exists(Local(Shortcut)));
			Assert.Null(Registry.GetValue(Run, "Teltevex Example", null));
			Assert.Null(Registry.GetValue(Home, "Home", null));
			Assert.Null(Registry.GetValue(Home, "Folder", null));
			Assert.Null(Registry.GetValue(Command, "", null));
			Assert.Null(Registry.GetValue(Uninstall, "UninstallXml", null));
			Assert.Null(Registry.GetValue(Installer, "Installer", null));
		}

		[Fact]
		public void RemoveKeepsTheInstallerWhileAnotherProductRemains()
		{
			Start(Package + "/Installer.exe", "/Update");
			Directory.CreateDirectory(Local(Webskape + @"\Other"));
			Start(Local(Webskape + @"\Installer.exe"), "/Remove:Example /Update");

			Assert.False(Directory.Exists(Local(Folder)));
			Assert.True(File.Exists(Local(Webskape + @"\Installer.exe")));
			Assert.Equal(Webskape + @"\Installer.exe", Registry.GetValue(Installer, "Installer", null));
		}
	}
}
