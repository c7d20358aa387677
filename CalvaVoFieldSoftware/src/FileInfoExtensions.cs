using System.IO;

namespace CalvaVo.FieldSoftware
{
    public static class FileInfoExtensions
    {
        /// <summary>
        /// The file at the path made of the given folders and file name.
        /// </summary>
        public static FileInfo EnsureFileLocation(string[] parts)
        {
            return new FileInfo(Path.Combine(parts));
        }
    }
}
