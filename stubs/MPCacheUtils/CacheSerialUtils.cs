// Stand-in for the maker's MPCacheUtils library, written from DecodeUtils' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace MPCacheUtils.SerUtils
{
    /// <summary>
    /// Writes and reads cache records (compressed, length-framed) and the cache index values.
    /// </summary>
    public static class CacheSerialUtils
    {
        /// <summary>
        /// Marks the start of each record, so that reading anything else (the index) fails.
        /// </summary>
        private const int RecordMark = 0x4D504342;

        /// <summary>
        /// Writes one record: the mark, the compressed length, then the compressed bytes.
        /// </summary>
        public static void StoreData(Stream stream, byte[] data)
        {
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var zip = new GZipStream(ms, CompressionLevel.Fastest, true))
                {
                    zip.Write(data, 0, data.Length);
                }
                compressed = ms.ToArray();
            }
            Write(stream, BitConverter.GetBytes(RecordMark));
            Write(stream, BitConverter.GetBytes(compressed.Length));
            Write(stream, compressed);
        }

        /// <summary>
        /// Reads the next record back; throws InvalidDataException where no record begins.
        /// </summary>
        public static byte[] LoadData(Stream stream)
        {
            if (BitConverter.ToInt32(Read(stream, 4), 0) != RecordMark)
            {
                throw new InvalidDataException("No cache record at position " + (stream.Position - 4));
            }
            int length = BitConverter.ToInt32(Read(stream, 4), 0);
            using (var zip = new GZipStream(new MemoryStream(Read(stream, length)), CompressionMode.Decompress))
            using (var ms = new MemoryStream())
            {
                zip.CopyTo(ms);
                return ms.ToArray();
            }
        }

        public static long CacheWriteLong(long value, Stream stream)
        {
            return Write(stream, BitConverter.GetBytes(value));
        }

        public static long CacheWriteDouble(double value, Stream stream)
        {
            return Write(stream, BitConverter.GetBytes(value));
        }

        public static long CacheWriteListLongForward(List<long> values, Stream stream)
        {
            return WriteList(values, stream, CacheWriteLong);
        }

        public static long CacheWriteListDoubleForward(List<double> values, Stream stream)
        {
            return WriteList(values, stream, CacheWriteDouble);
        }

        public static long CacheReadLong(Stream stream)
        {
            return BitConverter.ToInt64(Read(stream, 8), 0);
        }

        public static double CacheReadDouble(Stream stream)
        {
            return BitConverter.ToDouble(Read(stream, 8), 0);
        }

        public static List<long> CacheReadListLong(Stream stream)
        {
            return ReadList(stream, CacheReadLong);
        }

        public static List<double> CacheReadListDoubleForward(Stream stream)
        {
            return ReadList(stream, CacheReadDouble);
        }

        /// <summary>
        /// Writes the count, then the items in order; returns the bytes written.
        /// </summary>
        private static long WriteList<T>(List<T> values, Stream stream, Func<T, Stream, long> write)
        {
            long size = Write(stream, BitConverter.GetBytes(values.Count));
            foreach (var value in values)
            {
                size += write(value, stream);
            }
            return size;
        }

        private static List<T> ReadList<T>(Stream stream, Func<Stream, T> read)
        {
            int count = BitConverter.ToInt32(Read(stream, 4), 0);
            var values = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                values.Add(read(stream));
            }
            return values;
        }

        private static long Write(Stream stream, byte[] bytes)
        {
            stream.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }

        private static byte[] Read(Stream stream, int count)
        {
            var bytes = new byte[count];
            stream.ReadExactly(bytes, 0, count);
            return bytes;
        }
    }
}
