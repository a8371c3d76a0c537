namespace GameFramework
{
    /// <summary>
    /// Pairs the url handed to WWW with the work buffer offered for it and the callback that
    /// receives the result.
    /// </summary>
    public class FileDownloaderRequest
    {
        public FileDownloaderRequest(string url, byte[] buffer, System.Action<FileDownloaderResult> onFileDownloaded)
        {
            Url = url;
            Buffer = buffer;
            OnFileDownloaded = onFileDownloaded;
        }

        public string Url { get; private set; }

        public byte[] Buffer { get; private set; }

        public System.Action<FileDownloaderResult> OnFileDownloaded { get; private set; }
    }
}
