using System.IO;
using System.IO.Compression;

namespace Defiance
{
    public static class ZipUtility
    {
        /// <summary>
        /// Writes the files into a zip at outputPath, replacing any file there, each entry named
        /// after its file, and returns the zip's bytes as a stream at position 0. Files that
        /// another process is still writing, such as live logs, are read as they stand.
        /// </summary>
        public static Stream GetFilesAsZipStream(string outputPath, params string[] files)
        {
            using (FileStream zipFile = new FileStream(outputPath, FileMode.Create))
            using (ZipArchive archive = new ZipArchive(zipFile, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    using (Stream entry = archive.CreateEntry(Path.GetFileName(file)).Open())
                    using (FileStream source = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        source.CopyTo(entry);
                    }
                }
            }
            return new MemoryStream(File.ReadAllBytes(outputPath));
        }
    }
}
