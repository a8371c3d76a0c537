/*
 * Checks and reads an archive header held inside a larger byte buffer. The header is a 4-byte
 * hash, then version, format version and file count at bytes 4, 8 and 12, then a table of 136-byte
 * entries from byte 16. Create checks the bounds and compares the stored hash before it builds an
 * instance. After that, the properties and GetFileInfo read fields directly from the shared
 * buffer, relative to the archive's offset.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using GameFramework.Hash;
using GameFramework;

public class Archive
{
    public class FileInfo
    {
        public FileInfo(string relativePath, int offset, int length)
        {
            RelativePath = relativePath;
            Offset = offset;
            Length = length;
        }

        public string RelativePath { get; private set; }
        public int Offset { get; private set; }
        public int Length { get; private set; }
    }


    public enum ErrorCode
    {
        Success,
        HashMismatch,
        InvalidHeader,
        LogicError
    }

    private const int _kVersionOffset = 4;
    private const int _kFormatVersionOffset = 8;
    public const int kFileCountOffset = 12;
	public const int kRelativePathLength = 128; // a.k.a STR_SIZE
	public const int kFileInfoSize = 136;
	private const int _kFileInfoOffset = 16;

	private int _offset;

    private Archive(byte[] buffer, int offset, int length)
    {
        Buffer = buffer;
        _offset = offset;
        Length = length;
    }

    public static ErrorCode Create(byte[] buffer, int offset, int length, out Archive archive)
    {
        archive = null;

        // The caller's declared region must lie inside the buffer.
        if (buffer.Length < offset + length)
        {
            return ErrorCode.LogicError;
        }

        if (buffer.Length < offset + GetHeaderSize(0))
        {
            return ErrorCode.InvalidHeader;
        }

        // The stored count sizes the table that must fit. For example, a count of 2 needs 16 + 272
        // = 288 bytes past offset.
        if (buffer.Length < offset + GetHeaderSize(GetFileCount(buffer, offset)))
        {
            return ErrorCode.InvalidHeader;
        }
            
        // The hash, version and count reads here start at offset.
        int hash = BitConverter.ToInt32(buffer, offset);
		int dataSize = (kFileCountOffset + kFileInfoSize * BitConverter.ToInt32(buffer, offset + kFileCountOffset));
        // The hash covers from the version field to the end of the table: 4 + 12 + 136n bytes,
        // ending exactly at the header size.
        int hashComputed = Jenkins96.ComputeHash(buffer, offset + _kVersionOffset, dataSize);

        if (hash != hashComputed)
        {
            archive = null;
            return ErrorCode.HashMismatch;
        }

        archive = new Archive(buffer, offset, length);
        return ErrorCode.Success;
    }

    public static int GetHeaderSize(int fileCount)
    {
		// For example, 3 files give 16 + 3 * 136 = 424 bytes.
		return (_kFileInfoOffset + kFileInfoSize * fileCount);
    }

    private static int GetFileCount(byte[] buffer, int offset)
    {
        return BitConverter.ToInt32(buffer, offset + kFileCountOffset);
    }

    public byte[] Buffer { get; private set; }
    public int Length { get; private set; }

    public int Version 
    {
        get { return BitConverter.ToInt32(Buffer, _offset + _kVersionOffset);	}
    }

    public int FormatVersion
    {
        get { return BitConverter.ToInt32(Buffer, _offset + _kFormatVersionOffset); }
    }

    public int FileCount 
    {
        get { return GetFileCount(Buffer, _offset); }
    }

    public FileInfo GetFileInfo(int index)
    {
        // The table is read from the archive start at offset.
        int fileInfoOffset = _offset + _kFileInfoOffset + index * kFileInfoSize;        
        // Each entry holds an int offset, an int length, then a 128-byte path.
        int offset = BitConverter.ToInt32(Buffer, fileInfoOffset);
        fileInfoOffset += 4;
        int length = BitConverter.ToInt32(Buffer, fileInfoOffset);
        fileInfoOffset += 4;

		// Trailing NUL padding is trimmed from the fixed-width path.
		string relativePath = Encoding.ASCII.GetString(Buffer, fileInfoOffset, kRelativePathLength).Trim('\0');

        return new FileInfo(relativePath, offset, length);
    }
}
