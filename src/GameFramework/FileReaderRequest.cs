/*
 * Immutable description of one read: the path, the byte range starting at Offset, whether the four
 * bytes at Offset are a hash to check, and the completion callback.
 */
using System;

namespace GameFramework
{
	public class FileReaderRequest
	{
		public FileReaderRequest(string file, int offset, int length, bool validate, System.Action<FileReaderResult> onFileLoaded)
		{
			File = file;
			Offset = offset;
			Length = length;
			Validate = validate;
			OnFileLoaded = onFileLoaded;
		}

		public string File { get; private set; }

		public int Offset { get; private set; }

		public int Length { get; private set; }

		public bool Validate { get; private set; }

		public System.Action<FileReaderResult> OnFileLoaded { get; private set; }
	}
}
