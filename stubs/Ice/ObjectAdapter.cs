// Stand-in for ZeroC Ice's runtime: the server side, which accepts TCP connections and dispatches each request to a servant.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Ice
{
    public class ObjectAdapter
    {
        readonly TcpListener listener;
        readonly ConcurrentDictionary<string, Blobject> servants = new ConcurrentDictionary<string, Blobject>();

        internal ObjectAdapter(string host, int port)
        {
            listener = new TcpListener(IPAddress.Parse(host), port);
        }

        public void add(Blobject servant, string identity)
        {
            servants[identity] = servant;
        }

        public void activate()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync(); // throws, ending the loop, once Close stops the listener
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        internal void Close()
        {
            listener.Stop();
        }

        /// <summary>Each request: identity, facet, operation, mode, in-params; each reply: ok, out-params (the error text when not ok).</summary>
        void Serve(TcpClient client)
        {
            using (client)
            {
                byte[] frame;
                while ((frame = Connection.ReadFrame(client.GetStream())) != null)
                {
                    InputStream request = new InputStream(frame);
                    Current current = new Current { id = request.readString(), facet = request.readString(), operation = request.readString() };
                    request.readByte(); // mode
                    current.con = client;
                    byte[] inParams = request.readBlob(request.readSize()), outParams;
                    bool ok = false;
                    Blobject servant;
                    try
                    {
                        if (!servants.TryGetValue(current.id, out servant)) throw new Exception("no object " + current.id);
                        ok = servant.ice_invoke(inParams, out outParams, current);
                    }
                    catch (System.Exception e)
                    {
                        OutputStream error = new OutputStream();
                        error.writeString(current.operation + ": " + e.Message);
                        outParams = error.finished();
                    }
                    OutputStream reply = new OutputStream();
                    reply.writeByte((byte)(ok ? 1 : 0));
                    reply.writeSize(outParams.Length);
                    reply.writeBlob(outParams);
                    Connection.WriteFrame(client.GetStream(), reply.finished());
                }
            }
        }
    }
}
