/*
 * Carries out file find, read, write and delete under Application.persistentDataPath in a deferred
 * way. Each Operation subclass stores a closure through Queue, and the next Operation.Execute runs
 * it and passes a result object to the callback. Results derive from BaseStorageResult, which
 * carries an eError and a device ID. ErrorFromException turns caught exceptions into eError
 * values.
 */
using System.IO;

namespace GameFramework
{
    /// <summary>
    /// Files shared by every user, kept under Application.persistentDataPath. Each operation is
    /// queued by its call and carried out by the next Execute, which then runs the callback.
    /// There is one storage device, with ID 0.
    /// </summary>
    public static class GlobalStorage
    {
        /// <summary>
        /// Stamped on every result except a Find that does not find the file.
        /// </summary>
        private const int kDeviceID = 0;

        /// <summary>
        /// Path.Combine returns file itself when it is an absolute path. A name with subfolders
        /// gives a nested path, and Writer creates its folders.
        /// </summary>
        private static string GetPath(string file)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, file);
        }

        public class BaseStorageResult
        {
            public enum eError
            {
                None,
                NoDeviceSelected,
                FileNotFound,
                DiskIsFull,
                OtherError,
            }

            public BaseStorageResult(eError error, int deviceID)
            {
                Error = error;
                DeviceID = deviceID;
            }

            public eError Error { get; private set; }

            public int DeviceID { get; private set; }

            /// <summary>
            /// True only for eError.None. A FindResult always succeeds, even for a missing file, so
            /// check FileExists there.
            /// </summary>
            public bool Suceeded
            {
                get { return Error == eError.None; }
            }

            /// <summary>
            /// Disk-full errors (Win32 codes 112 and 39) are told apart from other failures.
            /// </summary>
            internal static eError ErrorFromException(System.Exception exception)
            {
                // Tested first so that a missing file is reported as FileNotFound instead of
                // falling through to OtherError.
                if (exception is FileNotFoundException)
                {
                    return eError.FileNotFound;
                }
                // Keeps the low 16 bits of HResult, where Windows puts the Win32 code. For
                // example, HResult 0x80070070 gives 112, which is then compared with
                // BaseFileWriterTask's two disk constants.
                uint code = (uint)(exception.HResult & 0xffff);
                if (code == BaseFileWriterTask.kDiskFullErrorCode || code == BaseFileWriterTask.kNotEnoughSpaceOnDiskErrorCode)
                {
                    return eError.DiskIsFull;
                }
                return eError.OtherError;
            }
        }

        public class FindResult : BaseStorageResult
        {
            /// <summary>
            /// No error is ever stored, because Find has no failure case; a missing file just gives
            /// FileExists false.
            /// </summary>
            public FindResult(bool fileExists, int deviceID)
                : base(eError.None, deviceID)
            {
                FileExists = fileExists;
            }

            public bool FileExists { get; private set; }
        }

        public class ReadResult : BaseStorageResult
        {
            public ReadResult(eError error, int deviceID, byte[] buffer, int length)
                : base(error, deviceID)
            {
                Buffer = buffer;
                Length = length;
            }

            /// <summary>
            /// The caller's array when one was passed, otherwise a new array of exactly Length
            /// bytes; null on failure.
            /// </summary>
            public byte[] Buffer { get; private set; }

            public int Length { get; private set; }
        }

        public class WriteResult : BaseStorageResult
        {
            public WriteResult(eError error, int deviceID)
                : base(error, deviceID)
            {
            }
        }

        public class DeleteResult : BaseStorageResult
        {
            public DeleteResult(eError error, int deviceID)
                : base(error, deviceID)
            {
            }
        }

        /// <summary>
        /// Base of the operations: holds the pending work until Execute runs it once.
        /// </summary>
        public abstract class Operation : System.IDisposable
        {
            /// <summary>
            /// Holds at most one work item. Calling a second method before Execute replaces the
            /// first, and the first callback then never runs.
            /// </summary>
            private System.Action _pending;

            protected void Queue(System.Action work)
            {
                _pending = work;
            }

            /// <summary>
            /// Runs the queued work to completion inside this call, so the file access and the
            /// callback both happen synchronously on the caller's frame.
            /// </summary>
            public void Execute(float deltaTime)
            {
                if (_pending != null)
                {
                    // Cleared before running. Work that queues a new item keeps it for the next
                    // Execute, and work that throws is not run again.
                    System.Action work = _pending;
                    _pending = null;
                    work();
                }
            }

            public void Dispose()
            {
                // Drops queued work without running it, so its callback is never called.
                _pending = null;
            }
        }

        /// <summary>
        /// Tells whether a file exists; DeviceID is -1 when it does not.
        /// </summary>
        public class Finder : Operation
        {
            public void Find(string file, System.Action<FindResult> onFound)
            {
                Queue(() =>
                {
                    // File.Exists returns false rather than throwing for a bad or inaccessible
                    // path.
                    bool exists = File.Exists(GetPath(file));
                    onFound(new FindResult(exists, exists ? kDeviceID : -1));
                });
            }
        }

        /// <summary>
        /// Reads length bytes from offset (-1 reads to the end) into buffer, or into a new array
        /// when buffer is null. A file that does not fit the buffer fails.
        /// </summary>
        public class Reader : Operation
        {
            public void Read(string file, int offset, int length, byte[] buffer, int deviceID, System.Action<ReadResult> onRead)
            {
                Queue(() =>
                {
                    ReadResult result;
                    try
                    {
                        using (FileStream stream = File.OpenRead(GetPath(file)))
                        {
                            // With length -1 the size is the rest of the file: a 100-byte file
                            // read from offset 30 gives 70. An offset past the end makes size
                            // negative, and that case fails below.
                            int size = (length < 0) ? (int)(stream.Length - offset) : length;
                            // A caller buffer may be larger than size. The data then fills its
                            // start, and Length tells how much is valid.
                            byte[] target = buffer ?? new byte[size];
                            // Also rejects an explicit length larger than the buffer, for example
                            // length 50 into a 40-byte buffer.
                            if (size < 0 || size > target.Length)
                            {
                                result = new ReadResult(BaseStorageResult.eError.OtherError, kDeviceID, null, 0);
                            }
                            else
                            {
                                stream.Seek(offset, SeekOrigin.Begin);
                                int read = 0;
                                while (read < size)
                                {
                                    // Read may return fewer bytes than asked for, so it loops. A
                                    // return of 0 means the end of the file was reached.
                                    int count = stream.Read(target, read, size - read);
                                    if (count <= 0)
                                    {
                                        break;
                                    }
                                    read += count;
                                }
                                // A short read fails. For example, length 40 from offset 90 of a
                                // 100-byte file gets only 10 bytes.
                                result = (read == size)
                                    ? new ReadResult(BaseStorageResult.eError.None, kDeviceID, target, size)
                                    : new ReadResult(BaseStorageResult.eError.OtherError, kDeviceID, null, 0);
                            }
                        }
                    }
                    catch (System.Exception exception)
                    {
                        // Exceptions from opening, seeking or reading end here; on failure no
                        // buffer is handed back.
                        result = new ReadResult(BaseStorageResult.ErrorFromException(exception), kDeviceID, null, 0);
                    }
                    // The callback runs outside the try, so an exception it throws leaves Execute
                    // instead of becoming a read error.
                    onRead(result);
                });
            }
        }

        /// <summary>
        /// Writes the first length bytes of buffer as the whole file, replacing any older one.
        /// </summary>
        public class Writer : Operation
        {
            public void Write(string file, byte[] buffer, int length, int deviceID, System.Action<WriteResult> onWritten)
            {
                Queue(() =>
                {
                    WriteResult result;
                    try
                    {
                        string path = GetPath(file);
                        // Creates any missing parent folders of a nested file name, and does
                        // nothing when they already exist.
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        // File.Create truncates an existing file, so a shorter write leaves none
                        // of the old bytes behind.
                        using (FileStream stream = File.Create(path))
                        {
                            // A length beyond the buffer makes Write throw, and the result becomes
                            // an error from ErrorFromException.
                            stream.Write(buffer, 0, length);
                        }
                        result = new WriteResult(BaseStorageResult.eError.None, kDeviceID);
                    }
                    catch (System.Exception exception)
                    {
                        result = new WriteResult(BaseStorageResult.ErrorFromException(exception), kDeviceID);
                    }
                    onWritten(result);
                });
            }
        }

        /// <summary>
        /// Deleting a file that does not exist succeeds.
        /// </summary>
        public class Deleter : Operation
        {
            public void Delete(string file, int deviceID, System.Action<DeleteResult> onDeleted)
            {
                Queue(() =>
                {
                    DeleteResult result;
                    try
                    {
                        // File.Delete does not throw for a missing file, which is why that case
                        // succeeds. A missing folder does throw, and that becomes OtherError.
                        File.Delete(GetPath(file));
                        result = new DeleteResult(BaseStorageResult.eError.None, kDeviceID);
                    }
                    catch (System.Exception exception)
                    {
                        result = new DeleteResult(BaseStorageResult.ErrorFromException(exception), kDeviceID);
                    }
                    onDeleted(result);
                });
            }
        }
    }
}
