/*
 * Reports whether a file exists at the path by asking a new FileInfo, without opening the file.
 */
namespace System.IO
{
    [Runtime.InteropServices.ComVisibleAttribute(true)]
    public static class FileExt
    {
        public static System.Boolean Exists(System.String path)
        {
            var exists = true;
            var file = new FileInfo(path);
            return file != null && file.Exists == exists;
        }
    }
}
