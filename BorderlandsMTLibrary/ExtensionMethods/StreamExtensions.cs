/*
 * Seeks a stream to an absolute address, then reads or writes there, leaving Position just past
 * the bytes handled.
 */
using System.IO;
using System.Text;

namespace BorderlandsMTLibrary.ExtensionMethods
{
    /// <summary>
    /// Reads and writes bytes at an absolute address of a stream.
    /// </summary>
    public static class StreamExtensions
    {
        public static byte[] ReadBytesAt(this Stream stream, int address, int count)
        {
            stream.Position = address;
            // leaveOpen true keeps the caller's stream usable after the reader is disposed; near
            // the end of the stream ReadBytes returns fewer than count bytes.
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                return reader.ReadBytes(count);
            }
        }

        public static void WriteBytesAt(this Stream stream, int address, byte[] bytes)
        {
            stream.Position = address;
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
