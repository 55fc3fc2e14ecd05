// Stand-in for ZipUtil (the zip plugin's Zip and Unzip): zip archives through
// System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public static class ZipUtil
{
    /// <summary>
    /// Extracts every entry of the archive below the location (folders made as needed, files
    /// overwritten). An entry that would land outside the location is refused.
    /// </summary>
    public static void Unzip(string zipFilePath, string location)
    {
        string root = Path.GetFullPath(location);
        Directory.CreateDirectory(root);
        string rootWithSeparator = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;
        using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                string name = entry.FullName.Replace('\\', '/');
                string target = Path.GetFullPath(Path.Combine(root, name.Replace('/', Path.DirectorySeparatorChar)));
                if (!target.StartsWith(rootWithSeparator, StringComparison.Ordinal) && target != root)
                    throw new IOException("Entry is outside the target folder: " + entry.FullName);
                if (name.EndsWith("/"))
                {
                    Directory.CreateDirectory(target);
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                entry.ExtractToFile(target, true);
            }
        }
    }

    /// <summary>
    /// Writes a new archive (replacing one that is there) with the files, each named by its path
    /// relative to the base folder ('/' between folders; a file outside it by its file name).
    /// </summary>
    public static void Zip(string zipFileName, string basePath, params string[] files)
    {
        string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        if (File.Exists(zipFileName)) File.Delete(zipFileName);
        using (ZipArchive archive = ZipFile.Open(zipFileName, ZipArchiveMode.Create))
        {
            foreach (string file in files)
            {
                string full = Path.GetFullPath(file);
                string entryName = full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length) : Path.GetFileName(full);
                archive.CreateEntryFromFile(full, entryName.Replace(Path.DirectorySeparatorChar, '/'), CompressionLevel.Optimal);
            }
        }
    }
}
