/*
 * Immutable description of one write: the target path, the buffer, how many bytes to write
 * starting at Offset in that buffer, and the completion callback.
 */
using System;

namespace GameFramework
{
	public class FileWriterRequest
	{
		public FileWriterRequest(string file, Byte[] buffer, int offset, int length, System.Action<FileWriterResult> onFileWritten)
		{
			File = file;
			Buffer = buffer;
			Offset = offset;
			Length = length;
			OnFileWritten = onFileWritten;
		}

		public string File { get; private set; }

		public Byte[] Buffer { get; private set; }

		public int Offset { get; private set; }

		public int Length { get; private set; }

		public System.Action<FileWriterResult> OnFileWritten { get; private set; }
	}
}
