using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.DirectoryServices;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Teltevex.Installer
{
    public class Tools
    {
        public static Version InstallerVersion
        {
            get
            {
                return Assembly.GetEntryAssembly().GetName().Version;
            }
        }
        
        // Create a virtual folder in IIS.
        public static bool CreateVirtualFolder(string Name, string Folder)
        {
            try
            {
                string entType = "IIsWebVirtualDir";
                string entPath = "IIS://localhost/W3SVC/1/Root";

                DirectoryEntry vdir = new DirectoryEntry(entPath);
                vdir.RefreshCache(); //  Force retrieval of IIS information.


                // See if there is already a subdirectory with the desired name.
                // If there is, and it points to the same folder, just return.
                DirectoryEntry getDirectoryEntry = null;
                try
                {
                    getDirectoryEntry = vdir.Children.Find(Name, vdir.SchemaClassName);
                }
                catch
                {
                    // Directory not found.
                }
                if (getDirectoryEntry != null)
                {
                    if (getDirectoryEntry.Properties["Path"][0].ToString().ToLower() == Folder.ToLower())
                    {
                        vdir.Close();
                        return true;
                    }
                    else
                    {
                        vdir.Children.Remove(getDirectoryEntry);
                    }
                }


                // If not, add a virtual directory.
                DirectoryEntry addVDir;
                addVDir = vdir.Children.Add(Name, entType);
                addVDir.Properties["Path"][0] = Folder;
                addVDir.Properties["EnableDefaultDoc"][0] = true;
                addVDir.Properties["DefaultDoc"][0] = "Default.aspx";
                addVDir.CommitChanges();
                vdir.CommitChanges();

                if (entType == "IIsWebVirtualDir")
                {
                    addVDir.Invoke("AppCreate", new object[] { true });
                }

                // Create virtual directory
                addVDir.CommitChanges();
                vdir.CommitChanges();

                addVDir.Close();
                vdir.Close();

                return true;
            }
            catch (Exception e)
            {
                throw new Exception("IIS failure. Make sure IIS is installed.\r\n\r\n" + e.Message);
            }
        }

        // Remove a virtual folder from IIS.
        public static bool RemoveVirtualFolder(string Name)
        {
            try
            {
                string entPath = "IIS://localhost/W3SVC/1/Root";

                DirectoryEntry vdir = new DirectoryEntry(entPath);

                foreach (DirectoryEntry entry in vdir.Children)
                {
                    if (entry.Name == Name)
                    {
                        vdir.Children.Remove(entry);
                        break;
                    }
                }
                return true;
            }
            catch { return false; }
        }

        // Create a registry entry.
        public static void CreateReg(string RegPath, string Value)
        {
            if (RegPath != null)
            {
                RegistryKey reg;
                if (RegPath.StartsWith("User\\"))
                {
                    reg = Registry.CurrentUser;
                    RegPath = RegPath.Substring(5);       // Strip off Initial "User\"
                }
                else if (RegPath.StartsWith("Machine\\"))
                {
                    reg = Registry.LocalMachine;
                    RegPath = RegPath.Substring(8);       // Strip off Initial "Machine\"
                }
                else return;

                Value = Value.Replace("[ProgramFiles]", Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\");

                int index = RegPath.LastIndexOf("\\");
                string name = RegPath.Substring(index + 1);

                RegPath = RegPath.Substring(0, index);
                RegistryKey rkey = reg.OpenSubKey(RegPath, true);

                if (rkey == null)
                    rkey = reg.CreateSubKey(RegPath);

                try
                {
                    rkey.SetValue(name, Value);
                }
                catch (Exception) { }

                rkey.Close();
            }
        }

        // Remove a registry entry.
        public static void RemoveReg(string RegPath, string Value)
        {
            if (RegPath != null)
            {
                RegistryKey reg;
                if (RegPath.StartsWith("User\\"))
                {
                    reg = Registry.CurrentUser;
                    RegPath = RegPath.Substring(5);       // Strip off Initial "User\"
                }
                else if (RegPath.StartsWith("Machine\\"))
                {
                    reg = Registry.LocalMachine;
                    RegPath = RegPath.Substring(8);       // Strip off Initial "Machine\"
                }
                else return;

                string[] names = new string[0];

                RegistryKey rkey = null;

                try
                {
                    int index = RegPath.LastIndexOf("\\");
                    string name = RegPath.Substring(index + 1);
                    RegPath = RegPath.Substring(0, index);

                    rkey = reg.OpenSubKey(RegPath, true);

                    if (rkey != null)
                    {
                        rkey.DeleteValue(name);

                        if (rkey.SubKeyCount == 0)
                        {
                            names = rkey.GetValueNames();
                            if (names.Length == 0 || (names.Length == 1 && names[0] == "(Default)"))
                            {
                                rkey.Close();

                                index = RegPath.LastIndexOf("\\");
                                name = RegPath.Substring(index + 1);
                                RegPath = RegPath.Substring(0, index);

                                rkey = reg.OpenSubKey(RegPath, true);

                                if (rkey != null)
                                {
                                    rkey.DeleteSubKey(name, false);
                                }
                            }
                        }
                    }
                }
                catch
                {
                    if (rkey != null)
                        rkey.Close();
                    return;
                }

                if (rkey != null)
                    rkey.Close();
            }
        }

        // Create a file association for the installed app.
        public static void CreateAssociation(string Action, string PROG, string EXT, string App, string IconLib, bool Default)
        {
            string Command = App + " \"%1\"";

            RegistryKey regKey = Registry.ClassesRoot;
            RegistryKey extReg = regKey.CreateSubKey("." + EXT);
            extReg.SetValue("", PROG);

            RegistryKey progReg = regKey.CreateSubKey(PROG);
            RegistryKey shellOpen = regKey.CreateSubKey(PROG + "\\shell\\" + Action + "\\command");
            RegistryKey shellIcon = regKey.CreateSubKey(PROG + "\\DefaultIcon");
            progReg.SetValue("", PROG);
            shellOpen.SetValue("", Command);
            shellIcon.SetValue("", IconLib);

            if (Default)
            {
                RegistryKey defaultView = regKey.CreateSubKey(PROG + "\\shell");
                defaultView.SetValue("", Action);
            }
        }

        // Remove a file association.
        public static void RemoveAssociation(string Action, string PROG)
        {
            try
            {
                RegistryKey regKey = Registry.ClassesRoot;
                regKey.DeleteSubKeyTree(PROG + "\\shell\\" + Action);

                RegistryKey regShell = regKey.OpenSubKey(PROG + "\\shell", true);
                if ((string)regShell.GetValue("") == Action)
                {
                    regShell.DeleteValue("");
                }
            }
            catch { }
        }


        // The method to create a value in Windows registry under the product's uninstall subkey.
        public static void WriteM(string Product, string KeyName, object KeyValue)
        {
            // Setting to HKEY_LOCAL_MACHINE
            RegistryKey Rkey = Registry.LocalMachine;

            // My SubKey
            string Mkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + Product;

            // Opening the registry with the readwrite access.
            RegistryKey Skey;

            Skey = Rkey.OpenSubKey(Mkey, true);
            if (Skey == null)
                Skey = Rkey.CreateSubKey(Mkey);

            try
            {
                // Saving the configuration.
                Skey.SetValue(KeyName, KeyValue);// Recorded.
            }
            catch { }
            Skey.Close();
        }

        // The method to read a value in Windows registry under the product's uninstall subkey.
        public static String ReadM(string Product, String KeyName)
        {
            // Setting to HKEY_LOCAL_MACHINE
            RegistryKey Rkey = Registry.LocalMachine;

            // My SubKey
            string Mkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + Product;

            // Opening the registry with the readwrite access.
            RegistryKey Skey;
            Skey = Rkey.OpenSubKey(Mkey, true);

            // Initially setting registry value string to empty.
            String data = "";

            // Verifying the existence of registry value
            if (Skey != null)
            {
                try
                {
                    // Reading the saved value, empty if it does not exist
                    data = (string)Skey.GetValue(KeyName, "");
                }
                catch { }
                Skey.Close();// Closing the registry
            }
            return data;
        }

        // Close an application if it is running.
        public static void Close(string Name)
        {
            try
            {
                Process[] proc = Process.GetProcessesByName(Name);
                for (int i = 0; i < proc.Length; i++)
                {
                    Console.WriteLine("Kill " + proc[i].ProcessName);
                    proc[i].Kill();
                    Thread.Sleep(500);
                    Application.DoEvents();
                }
            }
            catch { }

            try
            {
                Process[] proc = Process.GetProcessesByName(Name + "Editor");
                if (proc.Length > 0)
                    MessageBox.Show("Instances of " + Name + "Editor will now be closed.", "Teltevex Installer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                for (int i = 0; i < proc.Length; i++)
                {
                    Console.WriteLine("Kill " + proc[i].ProcessName);
                    proc[i].Kill();
                    Thread.Sleep(500);
                    Application.DoEvents();
                }
            }
            catch { }
        }

        // Save a file using the specified name and the specified content.
        public static void Save(string FileName, string Source)
        {
            StreamWriter sw = new StreamWriter(FileName);
            sw.WriteLine(Source);
            sw.Close();
        }
    }
}
