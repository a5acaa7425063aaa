/*
 * Models version data for an application and its companion files so that two sets can be compared
 * to see which is behind. ApplicationFile holds a four-part version, built either from a file's
 * version resource or by parsing a dotted string, and orders versions field by field.
 * UpdateApplication groups a main ApplicationFile with a list of further files and optional
 * minimum and maximum database version strings. It compares itself with another UpdateApplication
 * by main file, by file count and then file by file, matched by name. ArgsPosition6 and
 * ArgsPosition7 return fixed index constants for two argument layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;


namespace WellaVio.ApplicationUpdate
{
    public class ApplicationFile
    {
        public ApplicationFile() { }

        /// <summary>
        /// Takes the product version parts, not the file version parts, from the file's version
        /// resource. Name keeps only the file name with its extension and drops the directory.
        /// </summary>
        public ApplicationFile(String Path)
        {
            FileVersionInfo V = FileVersionInfo.GetVersionInfo(Path);
            _MajorVersion = V.ProductMajorPart;
            _MinorVersion = V.ProductMinorPart;
            _BuildVersion = V.ProductBuildPart;
            _RevisionVersion = V.ProductPrivatePart;

            _Name = new FileInfo(Path).Name;
        }

        public static ApplicationFile Parse(String Version)
        {
            ApplicationFile F = new ApplicationFile();
            String[] Versions = Version.Split(".".ToCharArray());
            int Temp;
            if (Versions.Length != 4 || !int.TryParse(Versions[0], out Temp)) return null;
            F.MajorVersion = Temp;
            if (!int.TryParse(Versions[1], out Temp)) return null;
            F.MinorVersion = Temp;
            if (!int.TryParse(Versions[2], out Temp)) return null;
            F.BuildVersion = Temp;
            if (!int.TryParse(Versions[3], out Temp)) return null;
            F.RevisionVersion = Temp;
            return F;
        }

        private int _MajorVersion;
        private int _MinorVersion;
        private int _BuildVersion;
        private int _RevisionVersion;
        private String _Name = "";

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public int MajorVersion
        {
            get { return _MajorVersion; }
            set { _MajorVersion = value; }
        }
        public int MinorVersion
        {
            get { return _MinorVersion; }
            set { _MinorVersion = value; }
        }
        public int BuildVersion
        {
            get { return _BuildVersion; }
            set { _BuildVersion = value; }
        }
        public int RevisionVersion
        {
            get { return _RevisionVersion; }
            set { _RevisionVersion = value; }
        }
        public bool IsOlderThan(ApplicationFile file)
        {
            if (Name.ToUpper() != file.Name.ToUpper())
                throw new Exception(String.Format("The name of the files to be compared must be the same:{0}!={1}", Name.ToUpper(), file.Name.ToUpper()));

            if (_MajorVersion < file.MajorVersion) return true;
            if (_MajorVersion > file.MajorVersion) return false;
            if (_MinorVersion < file.MinorVersion) return true;
            if (_MinorVersion > file.MinorVersion) return false;
            if (_BuildVersion < file.BuildVersion) return true;
            if (_BuildVersion > file.BuildVersion) return false;
            if (_RevisionVersion < file.RevisionVersion) return true;
            if (_RevisionVersion > file.RevisionVersion) return false;
            return false;

        }
        /// <summary>
        /// Unlike IsOlderThan, this ignores Name and checks only the four numbers.
        /// </summary>
        public bool IsTheSameVersion(ApplicationFile file)
        {
            return (MajorVersion == file.MajorVersion && MinorVersion == file.MinorVersion && BuildVersion == file.BuildVersion && RevisionVersion == file.RevisionVersion);
        }
    }

    /// <summary>
    /// Each property returns a fixed position; this layout ends with EUID at index 6.
    /// </summary>
    public static class ArgsPosition6
    {
        public static int UpdateType { get { return 0; } }
        public static int Application { get { return 1; } }
        public static int Server { get { return 2; } }
        public static int Mode { get { return 3; } }
        public static int ConnectionString { get { return 4; } }
        public static int IsService { get { return 5; } }
        public static int EUID { get { return 6; } }

    }

    /// <summary>
    /// Port takes index 3, which moves Mode, ConnectionString and IsService up by one, and Path
    /// takes index 7.
    /// </summary>
    public static class ArgsPosition7
    {
        public static int UpdateType { get { return 0; } }
        public static int Application { get { return 1; } }
        public static int Server { get { return 2; } }
        public static int Port { get { return 3; } }
        public static int Mode { get { return 4; } }
        public static int ConnectionString { get { return 5; } }
        public static int IsService { get { return 6; } }
        public static int Path { get { return 7; } }
    }

    public class UpdateApplication
    {
        /// <summary>
        /// Name, DirectoryOnServer and both database version strings stay null here.
        /// </summary>
        public UpdateApplication()
        {
            _Aplication = new ApplicationFile();
            _Files = new List<ApplicationFile>();
        }

        public UpdateApplication(String Path)
        {
            _Aplication = new ApplicationFile(Path);
            FileInfo fInfo = new FileInfo(Path);
            // Drops the last four characters of the file name, so "App.exe" becomes "App". Remove
            // throws for names shorter than four characters.
            _Name = fInfo.Name.Remove(fInfo.Name.Length - 4);
            // The server directory defaults to the derived name until it is set.
            _DirectoryOnServer = _Name;
            _Files = new List<ApplicationFile>();
        }

        /// <summary>
        /// Returns null while MaxDBVersion is unset. FixVersion throws for part counts other than
        /// three or four, and Parse returns null for non-numeric parts.
        /// </summary>
        public ApplicationFile GetMaxDB()
        {
            if (_MaxDBVersion == null) return null;
            return ApplicationFile.Parse(FixVersion(_MaxDBVersion));
        }

        public ApplicationFile GetMinDB()
        {
            if (_MinDBVersion == null) return null;
            return ApplicationFile.Parse(FixVersion(_MinDBVersion));
        }


        private String _Name;
        private ApplicationFile _Aplication;
        private String _MaxDBVersion;
        private String _MinDBVersion;
        private List<ApplicationFile> _Files;
        private String _DirectoryOnServer;

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public ApplicationFile Aplication
        {
            get { return _Aplication; }
            set { _Aplication = value; }
        }
        public String MaxDBVersion
        {
            get { return _MaxDBVersion; }
            set { _MaxDBVersion = value; }
        }
        public String MinDBVersion
        {
            get { return _MinDBVersion; }
            set { _MinDBVersion = value; }
        }
        public List<ApplicationFile> Files
        {
            get { return _Files; }
            set { _Files = value; }
        }
        public String DirectoryOnServer
        {
            get { return _DirectoryOnServer; }
            set { _DirectoryOnServer = value; }
        }
        /// <summary>
        /// Reports older if the main file is older or if app lists more files, before any per-file
        /// check. After that, each local file is taken in list order and matched in app by name
        /// through GetApplicationFileByName.
        /// </summary>
        public bool IsOlderThan(UpdateApplication app)
        {
            if (_Aplication.IsOlderThan(app.Aplication) || app.Files.Count > _Files.Count) return true;
            for (int i = 0; i < _Files.Count; i++)
            {
                if (_Files[i].IsOlderThan(app.GetApplicationFileByName(_Files[i].Name)))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Checks the main file before Files, ignoring case, and returns the first match. It
        /// returns null when nothing matches.
        /// </summary>
        public ApplicationFile GetApplicationFileByName(String Name)
        {
            if (Aplication.Name.ToUpper() == Name.ToUpper()) return Aplication;
            for (int i = 0; i < _Files.Count; i++)
            {
                if (_Files[i].Name.ToUpper() == Name.ToUpper()) return _Files[i];
            }
            return null;

        }
        private String FixVersion(String Version)
        {
            if (Version.Split(".".ToCharArray()).Length == 4) return Version;
            if (Version.Split(".".ToCharArray()).Length == 3) return "0." + Version;
            throw new Exception("Invalid Version String:" + Version);
        }
    }
}
