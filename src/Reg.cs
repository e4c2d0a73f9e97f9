using System;
using Microsoft.Win32;

namespace Teltevex.Installer
{
	public class Reg
	{
		public static string[] GetMValues(string RegPath)
		{
			string[] _Default = new string[0];

			RegistryKey TargetReg = null;

			try
			{
				RegistryKey baseKey = Registry.LocalMachine;

				RegPath = "Software\\ZALDETO\\" + RegPath;

				TargetReg = baseKey.OpenSubKey(RegPath);

				if (TargetReg != null)
					_Default = TargetReg.GetValueNames();
			}
			catch (Exception)
			{
				if (TargetReg != null)
					TargetReg.Close();
				return _Default;
			}

			if (TargetReg != null)
				TargetReg.Close();

			return _Default;
		}

		public static string[] GetMKeys(string RegPath)
		{
			string[] _Default = new string[0];

			RegistryKey TargetReg = null;

			try
			{
				RegistryKey baseKey = Registry.LocalMachine;

				RegPath = "Software\\Teltevex\\" + RegPath;

				TargetReg = baseKey.OpenSubKey(RegPath);

				if (TargetReg != null)
					_Default = TargetReg.GetSubKeyNames();
			}
			catch (Exception)
			{
				if (TargetReg != null)
					TargetReg.Close();
				return _Default;
			}

			if (TargetReg != null)
				TargetReg.Close();

			return _Default;
		}

		public static string ReadM(string RegPath)
		{
			string _Default = "";

			RegistryKey TargetReg = null;

			try
			{
				RegistryKey baseKey = Registry.LocalMachine;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string Name = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				TargetReg = baseKey.OpenSubKey(RegPath);

				if (TargetReg != null)
					_Default = (string)TargetReg.GetValue(Name, "");
			}
			catch (Exception)
			{
				if (TargetReg != null)
					TargetReg.Close();
				return "";
			}

			if (TargetReg != null)
				TargetReg.Close();

			return _Default;
		}

		public static void WriteM(string RegPath, string KeyValue)
		{
			RegistryKey baseKey = Registry.LocalMachine;

			RegPath = "Software\\Teltevex\\" + RegPath;

			int Index = RegPath.LastIndexOf("\\");

			string RegName = RegPath.Substring(Index + 1);

			RegPath = RegPath.Substring(0, Index);

			RegistryKey Reg = baseKey.OpenSubKey(RegPath, true);

			if (Reg == null)
				Reg = baseKey.CreateSubKey(RegPath);

			try
			{
				Reg.SetValue(RegName, KeyValue);
			}
			catch { }

			Reg.Close();
		}

		public static bool Test()
		{
			RegistryKey baseKey = Registry.LocalMachine;

			RegistryKey Reg = null;

			try
			{
				string RegPath = "Software\\Teltevex\\";

				Reg = baseKey.OpenSubKey(RegPath, true);

				if (Reg == null)
					Reg = baseKey.CreateSubKey(RegPath);

				Reg.SetValue("Test", "Test");

				Reg.Close();

				return true;
			}
			catch (Exception)
			{
				try
				{
					if (Reg != null)
						Reg.Close();
				}
				catch { }
				return false;
			}
		}

		public static void DeleteKey(string RegPath)
		{
			RegistryKey Reg = null;

			try
			{
				RegistryKey baseKey = Registry.CurrentUser;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string RegName = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				Reg = baseKey.OpenSubKey(RegPath, true);

				Reg.DeleteSubKeyTree(RegName);

				Reg.Close();
			}
			catch (Exception)
			{
				if (Reg != null)
					Reg.Close();
			}
		}

		public static void DeleteMKey(string RegPath)
		{
			RegistryKey Reg = null;

			try
			{
				RegistryKey baseKey = Registry.LocalMachine;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string RegName = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				Reg = baseKey.OpenSubKey(RegPath, true);

				Reg.DeleteSubKeyTree(RegName);

				Reg.Close();
			}
			catch (Exception)
			{
				if (Reg != null)
					Reg.Close();
			}
		}

		public static void DeleteValue(string RegPath)
		{
			RegistryKey TargetReg = null;

			try
			{
				RegistryKey baseKey = Registry.CurrentUser;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string RegName = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				TargetReg = baseKey.OpenSubKey(RegPath, true);

				if (TargetReg != null)
					TargetReg.DeleteValue(RegName);
			}
			catch
			{
				if (TargetReg != null)
					TargetReg.Close();
				return;
			}

			if (TargetReg != null)
				TargetReg.Close();

			return;
		}

		public static void DeleteM(string RegPath)
		{
			RegistryKey Reg = null;

			try
			{
				RegistryKey baseKey = Registry.LocalMachine;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string RegName = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				Reg = baseKey.OpenSubKey(RegPath, true);

				Reg.DeleteValue(RegName);

				int Count = Reg.ValueCount + Reg.SubKeyCount;

				if (Count == 1)
				{
					string[] Values = Reg.GetValueNames();

					if (Values[0] == "(Default)")
						Count = 0;
				}

				Reg.Close();

				if (Count == 0)
				{
					Index = RegPath.LastIndexOf("\\");

					RegName = RegPath.Substring(Index + 1);

					RegPath = RegPath.Substring(0, Index);

					Reg = baseKey.OpenSubKey(RegPath, true);

					Reg.DeleteSubKeyTree(RegName);
				}
			}
			catch (Exception)
			{
				if (Reg != null)
					Reg.Close();
			}
		}

		public static string Read(string RegPath)
		{
			string _Default = "";

			RegistryKey TargetReg = null;

			try
			{
				RegistryKey baseKey = Registry.CurrentUser;

				RegPath = "Software\\Teltevex\\" + RegPath;

				int Index = RegPath.LastIndexOf("\\");

				string Name = RegPath.Substring(Index + 1);

				RegPath = RegPath.Substring(0, Index);

				TargetReg = baseKey.OpenSubKey(RegPath);

				if (TargetReg != null)
					_Default = (string)TargetReg.GetValue(Name, "");
			}
			catch (Exception)
			{
				if (TargetReg != null)
					TargetReg.Close();
				return "";
			}

			if (TargetReg != null)
				TargetReg.Close();

			return _Default;
		}

		public static void Write(string RegPath, string KeyValue)
		{
			RegistryKey baseKey = Registry.CurrentUser;

			RegPath = "Software\\Teltevex\\" + RegPath;

			int Index = RegPath.LastIndexOf("\\");

			string RegName = RegPath.Substring(Index + 1);

			RegPath = RegPath.Substring(0, Index);

			RegistryKey Reg = baseKey.OpenSubKey(RegPath, true);

			if (Reg == null)
				Reg = baseKey.CreateSubKey(RegPath);

			try
			{
				Reg.SetValue(RegName, KeyValue);
			}
			catch (Exception) { }

			Reg.Close();
		}

		public static void SetHome(string Name, string Value)
		{
			Write(Name + "\\Home", Value);
		}

		public static bool RemoveHome(string Name, string Value)
		{
			string HValue = Read(Name + "\\Home");

			if (HValue == Value)
			{
				DeleteValue(Name + "\\Home");
				return true;
			}
			else
				return false;
		}

		public static void SetOSMode(string Name)
		{
			try
			{
				RegistryKey Key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon");

				Write("OSModeApp", Name);

				string Player = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\ZALDETO\\Player\\ZALDETO Player.exe";

				Key.SetValue("Userinit", Player + ",");

				Key.Close();
			}
			catch { }
		}

		public static void RemoveOSMode(string Name)
		{
			try
			{
				if (Read("OSModeApp") == Name)
				{
					RegistryKey Key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon");

					Write("OSModeApp", "");
					Key.SetValue("Userinit", Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\userinit.exe,");

					Key.Close();
				}
			}
			catch { }
		}
	}
}
