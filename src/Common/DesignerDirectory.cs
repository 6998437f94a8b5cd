using System;
using System.IO;

namespace Designer.Common
{
    /// <summary>
    /// The folders the designer reads from and writes to. The definition data (sheets, objects,
    /// device and card descriptions, SVG images) ships in the DesignerData folder beside the
    /// executable; styles the user saves go to a folder of the user's own.
    /// </summary>
    public static class DesignerDirectory
    {
        public const string DATA_FOLDER_NAME = "DesignerData";

        /// <summary>Folder of the running executable (or test assembly).</summary>
        public static string ExeDirPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>Root of the shipped definition data.</summary>
        public static string DataDirPath
        {
            get { return ExeDirPath + "/" + DATA_FOLDER_NAME; }
        }

        /// <summary>Sheet and object definitions (DesignerDatabase.DesignerDiscDirPath).</summary>
        public static string DesignerDiscDirPath
        {
            get { return DataDirPath + "/Designer"; }
        }

        /// <summary>Application-wide data such as speaker maker lists (DesignerDatabase.AppDiscDirPath).</summary>
        public static string AppDiscDirPath
        {
            get { return DataDirPath + "/App"; }
        }

        /// <summary>Device descriptions, one file per model.</summary>
        public static string DevDescDirPath
        {
            get { return DataDirPath + "/DevDesc"; }
        }

        /// <summary>Card descriptions.</summary>
        public static string CardDescDirPath
        {
            get { return DataDirPath + "/CardDesc"; }
        }

        /// <summary>SVG images, one file per image name.</summary>
        public static string SvgDirPath
        {
            get { return DataDirPath + "/Svg"; }
        }

        /// <summary>Styles saved by the user (written, so kept out of the program folder).</summary>
        public static string StyleDirPath
        {
            get
            {
                string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.GetTempPath();
                }
                return root.TrimEnd('/', '\\') + "/Designer/Style";
            }
        }

        /// <summary>
        /// Deletes the folder with everything in it. A folder that does not exist is left alone.
        /// </summary>
        public static void Delete(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }

            // Read-only files would make the recursive delete fail, so their flag is cleared first.
            foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(path, true);
        }
    }
}
