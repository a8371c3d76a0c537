/*
 * Immutable outcome of one load: the file path, the bytes read, and whether the load succeeded.
 * FileLoaderTask leaves Data null on Failure.
 */
namespace GameFramework
{
    public class FileLoaderResult
    {
        public enum ErrorCode
        {
            Success = 0,
            Failure = 1,
        }

        public FileLoaderResult(string file, byte[] data, ErrorCode error)
        {
            File = file;
            Data = data;
            Error = error;
        }

        public string File { get; private set; }
        
        public byte[] Data { get; private set; }
        
        public ErrorCode Error { get; private set; }
    }
}
