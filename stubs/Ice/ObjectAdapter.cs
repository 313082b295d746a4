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
            // Adding an identity that is already registered replaces its servant here, where Ice's
            // add throws AlreadyRegisteredException instead.
            servants[identity] = servant;
        }

        public void activate()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client));
                }
            });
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
                    string id = request.readString();
                    Current current = new Current { facet = request.readString(), operation = request.readString(), con = client };
                    request.readByte(); // mode
                    byte[] inParams = request.readBlob(request.readSize()), outParams;
                    bool ok = false;
                    Blobject servant;
                    // A missing identity or any exception from the servant becomes a false reply
                    // carrying the text; Ice would raise ObjectNotExistException or
                    // UnknownException at the caller instead.
                    try
                    {
                        if (!servants.TryGetValue(id, out servant)) throw new Exception("no object " + id);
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
