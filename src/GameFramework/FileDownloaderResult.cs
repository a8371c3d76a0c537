namespace GameFramework
{
    /// <summary>
    /// Data is null and Length 0 unless Error is Success. Url echoes the requested address.
    /// </summary>
    public class FileDownloaderResult
    {
        public enum ErrorCode
        {
            Success = 0,
            Failure = 1,
            Cancelled = 2,
        }

        public FileDownloaderResult(string url, byte[] data, int length, ErrorCode error)
        {
            Url = url;
            Data = data;
            Length = length;
            Error = error;
        }

        public string Url { get; private set; }

        public byte[] Data { get; private set; }

        public int Length { get; private set; }

        public ErrorCode Error { get; private set; }
    }
}
