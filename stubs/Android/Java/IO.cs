// Stand-in for Java.IO.File: a path on the host's file system.
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public static readonly string Separator = "/";

        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Mkdir()
        {
            var parent = System.IO.Path.GetDirectoryName(AbsolutePath);
            if (Exists() || parent == null || !Directory.Exists(parent))
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Mkdirs()
        {
            if (Exists())
                return false;
            Directory.CreateDirectory(Path);
            return true;
        }

        // The app deletes files only.
        public bool Delete()
        {
            // Unlike Java's File.delete, which also removes an empty directory, this returns false
            // for any directory.
            if (!System.IO.File.Exists(Path))
                return false;
            System.IO.File.Delete(Path);
            return true;
        }

        public override string ToString() => Path;
    }
}
