using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using UnityEngine;

namespace DesktopAwoo.Utils
{
    /// <summary>
    /// The installed packages: each is a meta file beside a folder of the same name.
    /// </summary>
    public static class Packages
    {
        public static string Folder => Application.dataPath + "/Packages";
        public static List<PackageInfo> PackagesMetaFiles = new List<PackageInfo>();

        /// <summary>
        /// Reads every meta file and makes an external character of each model file of the
        /// character packages (Type "1").
        /// </summary>
        public static void Load()
        {
            Directory.CreateDirectory(Folder);
            PackagesMetaFiles = Directory.GetFiles(Folder, "*.meta").OrderBy(f => f).Select(f => new PackageInfo(f)).ToList();
            CharacterHandler.Externals = PackagesMetaFiles.Where(package => package.Type == "1")
                .SelectMany(package => Directory.GetFiles(package.Path, "*.asset", SearchOption.AllDirectories).OrderBy(f => f))
                .Select(path =>
                {
                    var entry = new ExternalModelEntry { AssetPath = path };
                    entry.LoadMeta();
                    return entry;
                }).ToList();
        }

        /// <summary>
        /// Downloads the package zip at the link and unpacks it; an installed package is kept
        /// unless overwrite is set.
        /// </summary>
        public static void Install(string link, bool overwrite)
        {
            Directory.CreateDirectory(Folder);
            using (var client = new WebClient())
            using (var zip = new ZipArchive(new MemoryStream(client.DownloadData(link))))
            {
                if (!overwrite && zip.Entries.Any(entry => entry.Name.EndsWith(".meta") && File.Exists(Path.Combine(Folder, entry.FullName))))
                    return;
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    string target = Path.Combine(Folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (entry.Name != "")
                        entry.ExtractToFile(target, true);
                }
            }
        }

        public static void Remove(string path)
        {
            DirectoryHandler.Remove(path);
            File.Delete(path + ".meta");
        }
    }

    public static class DirectoryHandler
    {
        public static void Remove(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }

    public static class ICON
    {
        public static string Icon_X = Application.dataPath + "/Icons/X.png";
        public static string Icon_XDown = Application.dataPath + "/Icons/XDown.png";
        public static string Icon_XHover = Application.dataPath + "/Icons/XHover.png";
    }
}

namespace DesktopAwoo.Utils.Menu.Asset
{
    public static class MenuIcon
    {
        public static string Icon_Ico = Application.dataPath + "/Icons/Menu.ico";
    }
}
