/*
 * Immutable pairing of a file path with the callback that FileLoader invokes with its
 * FileLoaderResult.
 */
namespace GameFramework
{
    public class FileLoaderRequest
    {
        public FileLoaderRequest(string file, System.Action<FileLoaderResult> onFileLoaded)
        {
            File = file;
            OnFileLoaded = onFileLoaded;
        }

        public string File { get; private set; }

        public System.Action<FileLoaderResult> OnFileLoaded { get; private set; }
    }
}
