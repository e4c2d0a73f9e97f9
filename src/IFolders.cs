/*
 * Each Get method here builds a Teltevex data folder path under one root folder on the system
 * drive and makes sure that folder exists before returning the path. Each starts from GetTeltevex,
 * which first ensures the root exists, then appends its fixed subfolder and optional name and
 * passes the result through CreateDirectory. Section and Bin folders are built from GetProjects,
 * so the Projects folder is created before them. Calls can be repeated freely, and a folder that
 * already exists is left as it is.
 */
using System;
using System.IO;

namespace Teltevex.Installer
{
    public class IFolders
    {
        public static string Root
        {
            get
            {
                // GetDirectoryRoot returns the drive root with its trailing backslash, so a system
                // folder on drive C gives "C:\Teltevex".
                return Directory.GetDirectoryRoot(Environment.GetFolderPath(Environment.SpecialFolder.System)) + "Teltevex";
            }
        }

        public static string GetLocalProject(string Name)
        {
            return CreateDirectory(GetTeltevex() + @"\Local Projects\" + Name, FolderIcons.Projects, "Local Project " + Name);
        }

        public static string GetProjectDatabase(string Name)
        {
            return CreateDirectory(GetTeltevex() + @"\Project Data\" + Name, FolderIcons.Reports, "Project Data " + Name);
        }

        public static string GetBackOfficeProjectDatabase(string Name)
        {
            return CreateDirectory(GetTeltevex() + @"\BackOffice Data\" + Name, FolderIcons.Reports, "Project Data " + Name);
        }

        public static string GetBackOfficeDatabase()
        {
            return CreateDirectory(GetTeltevex() + @"\BackOffice Data", FolderIcons.Reports, "BackOffice Data");
        }

        public static string GetReports()
        {
            return CreateDirectory(GetTeltevex() + @"\Reports", FolderIcons.Plugins, "Local Project Reports");
        }

        public static string GetPlugins()
        {
            return CreateDirectory(GetTeltevex() + @"\Plugins", FolderIcons.Plugins, "WebShop Player Plugins");
        }

        public static string GetProject(string Name)
        {
            return CreateDirectory(GetTeltevex() + @"\Projects\" + Name, FolderIcons.Projects, "Project " + Name);
        }

        public static string GetProjectSection(string Name, string Folder)
        {
            // For Name "A" and Folder "Docs" this gives C:\Teltevex\Projects\A\Docs, and the A
            // folder is created along with it.
            return CreateDirectory(GetProjects() + @"\" + Name + @"\" + Folder, FolderIcons.Section, null);
        }

        public static string GetProjectBin(string Name)
        {
            return CreateDirectory(GetProjects() + @"\" + Name + @"\Bin", FolderIcons.Bin, null);
        }

        public static string GetLocalProjects()
        {
            return CreateDirectory(GetTeltevex() + @"\Local Projects", FolderIcons.Projects, "Local Projects");
        }

        public static string GetProjects()
        {
            return CreateDirectory(GetTeltevex() + @"\Projects", FolderIcons.Projects, "Projects");
        }

		public static string GetTeltevex()
        {
			return CreateDirectory(Root, FolderIcons.BackOffice, "Teltevex\r\nProjects, Data and Reports");
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders, and the path returned
        /// is the same string that was passed in.
        /// </summary>
        public static string CreateDirectory(string Location, FolderIcons FolderIcon, string InfoTip)
        {
            if (!Directory.Exists(Location))
            {
                Directory.CreateDirectory(Location);
            }

            return Location;
        }
    }
}
