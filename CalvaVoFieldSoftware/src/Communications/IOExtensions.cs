using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public static class IOExtensions
    {
        /// <summary>
        /// Copies the whole source, from its start, to the destination.
        /// </summary>
        public static void CopyTo(Stream source, Stream destination)
        {
            source.Position = 0;
            source.CopyTo(destination);
        }
    }
}
