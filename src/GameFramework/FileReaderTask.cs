/*
 * Fetches a file through Unity's WWW and copies a byte range out of it, optionally checking a
 * four-byte hash stored ahead of the content. DoStart opens the WWW, and DoExecute polls it. Once
 * the WWW is done, ReadFile slices the bytes, validates them with Jenkins96 when asked, and stores
 * a FileReaderResult. That result turns the status into Succeeded or Failed.
 */
using GameFramework.Hash;
using System;
using System.ComponentModel;
using System.IO;
using UnityEngine;

namespace GameFramework
{
	public class FileReaderTask : BaseFileReaderTask
	{
        private WWW							_unpackerWWW = null;

		public FileReaderTask(FileReaderRequest request)
			: base(request)
        {
            _result = null;
        }

		protected override void DoStart()
		{
			base.DoStart();

		    _unpackerWWW = new WWW(Request.File);
		}

		protected override Status DoExecute(float deltaTime)
		{
			base.DoExecute(deltaTime);

            Status taskStatus = Status.Running;

            // _unpackerWWW is created in DoStart, so DoExecute must not run before it. After
            // completion the read runs again on every call, but FileReader stops calling once the
            // status leaves Running.
            if (_unpackerWWW.isDone)
            {
                ReadFile();
            }

		    if (_result != null)
			{
				taskStatus = (_result.Error == FileReaderResult.ErrorCode.Success) ? Status.Succeeded : Status.Failed;
			}

			return taskStatus;
		}

        private void DoWorkAsync(object sender, DoWorkEventArgs e)
		{
            ReadFile();
        }

        private void ReadFile()
        {
            byte[] data = null;
            var errorCode = FileReaderResult.ErrorCode.Failure;
            string filename = Request.File;
            bool validationSucceeded = false;
            data = ReadFile (filename, Request.Offset, Request.Length, Request.Validate, out validationSucceeded);
            // A WWW error or a hash mismatch leaves validationSucceeded false, which gives Failure
            // with null data.
            errorCode = validationSucceeded == true ? FileReaderResult.ErrorCode.Success : FileReaderResult.ErrorCode.Failure;
            _result = new FileReaderResult(Request.File, data, errorCode);
        }

        private byte[] ReadFile(string filename, int offset, int lenght, bool validate, out bool validationSucceeded)
        {
            byte[] content = null;
            validationSucceeded = false;
            
            if (!string.IsNullOrEmpty(_unpackerWWW.error))
            {
            }
            else
            {
                const int kHashBytesOffset = 4;
                byte[] hashBytesArray = null;
                var readBytesOffset = 0;

                if (validate)
                {
                    readBytesOffset = kHashBytesOffset;
                    hashBytesArray = new byte[readBytesOffset];
                }
                // Example: with 10 downloaded bytes, offset 0, full length and validation on,
                // readBytesOffset is 4 and contentSize is 10 - 0 - 4 = 6. The loop then copies
                // bytes 0-3 into the hash and bytes 4-9 into the content.
                int contentSize = (lenght == FileReader.kReadCompleteFileLenght ? _unpackerWWW.bytes.Length - offset - readBytesOffset : lenght);
                content = new byte[contentSize];
                byte[] fileBytesArray = _unpackerWWW.bytes;
                // offset + totalBytesToReadCount must not exceed the downloaded byte count, or the
                // array access throws.
                int totalBytesToReadCount = contentSize + readBytesOffset;
                for (int i = 0; i < totalBytesToReadCount; i++)
                {
                    if (i < readBytesOffset)
                    {
                        hashBytesArray[i] = fileBytesArray[i + offset];
                    }
                    else
                    {
                        content[i - readBytesOffset] = fileBytesArray[i + offset];
                    }
                }

                if (validate)
                {
                    // BitConverter reads the four hash bytes in the machine's byte order.
                    int hash = BitConverter.ToInt32(hashBytesArray, 0);
                    ValidateContent(ref validationSucceeded, ref content, hash);
                }
                else
                {
                    validationSucceeded = true;
                }
            }
            
            return content;
        }

        private static void ValidateContent(ref bool validationSucceeded, ref byte[] content, int hash)
        {
            int computedHash = Jenkins96.ComputeHash(content);

            validationSucceeded = (computedHash == hash);
            if (validationSucceeded == false)
            {
                // The content is discarded on a mismatch, so callers get null instead of
                // unverified bytes.
                content = null;
            }
        }
	}
}
