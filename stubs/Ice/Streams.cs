// Stand-in for ZeroC Ice's runtime: the marshalling streams (little-endian ints, Ice-style sizes, UTF-8 strings).
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Ice
{
    /// <summary>A Slice struct, as readSeq/writeSeq see it.</summary>
    public interface IStreamable
    {
        void __read(InputStream s);
        void __write(OutputStream s);
    }

    /// <summary>
    /// Only Normal exists here, while Ice's OperationMode also has Nonmutating and Idempotent.
    /// </summary>
    public enum OperationMode { Normal }

    public class OutputStream
    {
        readonly MemoryStream buf = new MemoryStream();

        public void writeByte(byte v) { buf.WriteByte(v); }

        public void writeInt(int v)
        {
            byte[] b = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(b, v);
            writeBlob(b);
        }

        /// <summary>One byte below 255, else 255 then an int.</summary>
        public void writeSize(int v)
        {
            if (v < 255) writeByte((byte)v);
            else { writeByte(255); writeInt(v); }
        }

        public void writeString(string v)
        {
            byte[] b = Encoding.UTF8.GetBytes(v ?? "");
            writeSize(b.Length);
            writeBlob(b);
        }

        internal void writeBlob(byte[] v) { buf.Write(v, 0, v.Length); }

        public void writeSeq<T>(T[] v) where T : IStreamable
        {
            writeSize(v.Length);
            foreach (T e in v) e.__write(this);
        }

        public byte[] finished() { return buf.ToArray(); }
    }

    public class InputStream
    {
        readonly byte[] data;
        int pos;

        public InputStream(byte[] data) { this.data = data; }

        /// <summary>
        /// Reading past the end throws the array or span's out-of-range exception here and in
        /// readInt and readBlob, where Ice throws UnmarshalOutOfBoundsException.
        /// </summary>
        public byte readByte() { return data[pos++]; }

        public int readInt()
        {
            int v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(pos, 4));
            pos += 4;
            return v;
        }

        public int readSize()
        {
            byte b = readByte();
            return b < 255 ? b : readInt();
        }

        public string readString() { return Encoding.UTF8.GetString(readBlob(readSize())); }

        internal byte[] readBlob(int n)
        {
            byte[] b = data.AsSpan(pos, n).ToArray();
            pos += n;
            return b;
        }

        /// <summary>A size, then that many T, each read by its __read.</summary>
        public T[] readSeq<T>() where T : IStreamable, new()
        {
            T[] a = new T[readSize()];
            for (int i = 0; i < a.Length; i++)
            {
                a[i] = new T();
                a[i].__read(this);
            }
            return a;
        }
    }
}
