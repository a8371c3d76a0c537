/*
 * Immutable outcome of one read. Data holds the content without any hash prefix and is null when
 * reading or validation failed.
 */
namespace GameFramework
{
	public class FileReaderResult
	{
		public enum ErrorCode
		{
			Success = 0,
			Failure = 1,
		}

		public FileReaderResult(string file, byte[] data, ErrorCode error)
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
