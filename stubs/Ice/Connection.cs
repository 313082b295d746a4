// Stand-in for ZeroC Ice's runtime: one TCP connection and the frames on it (a 4-byte length, then the message).
using System.Buffers.Binary;
using System.IO;
using System.Net.Sockets;

namespace Ice
{
    internal class Connection
    {
        readonly string host;
        readonly int port;
        readonly TcpClient client = new TcpClient(); // made here, so a Close during the first call's connect closes it too
        bool closed;

        internal Connection(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        /// <summary>One request, one reply; calls on the same connection wait for each other. Any failure closes the connection.</summary>
        internal byte[] Invoke(byte[] request)
        {
            lock (this)
            {
                if (closed) throw new Exception("connection closed");
                try
                {
                    if (!client.Connected) client.Connect(host, port);
                    NetworkStream stream = client.GetStream();
                    WriteFrame(stream, request);
                    byte[] reply = ReadFrame(stream);
                    if (reply == null) throw new IOException("closed by the server");
                    return reply;
                }
                catch (System.Exception e) when (e is IOException || e is SocketException || e is System.ObjectDisposedException)
                {
                    Close();
                    throw new Exception(host + ":" + port + ": " + e.Message);
                }
            }
        }

        /// <summary>Not under the lock, so a call waiting on the socket ends at once.</summary>
        internal void Close()
        {
            closed = true;
            client.Dispose();
        }

        internal static void WriteFrame(Stream s, byte[] message)
        {
            byte[] head = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(head, message.Length);
            s.Write(head, 0, 4);
            s.Write(message, 0, message.Length);
        }

        /// <summary>null at the end of the stream.</summary>
        internal static byte[] ReadFrame(Stream s)
        {
            byte[] head = new byte[4];
            if (s.ReadAtLeast(head, 4, false) < 4) return null;
            byte[] message = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
            s.ReadExactly(message);
            return message;
        }
    }
}
