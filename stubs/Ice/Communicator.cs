// Stand-in for ZeroC Ice's runtime: the communicator, which makes proxies and object adapters and closes its connections on destroy.
using System;
using System.Collections.Generic;

namespace Ice
{
    public class Communicator
    {
        readonly List<Connection> connections = new List<Connection>();

        /// <summary>"identity:tcp -h host -p port"; connects on the first call.</summary>
        public ObjectPrx stringToProxy(string str)
        {
            int colon = str.IndexOf(':');
            Connection con = new Connection(Endpoint(str.Substring(colon + 1), "-h"), int.Parse(Endpoint(str.Substring(colon + 1), "-p")));
            lock (connections) connections.Add(con);
            return new ObjectPrx { connection = con, identity = str.Substring(0, colon), facet = "" };
        }

        /// <summary>endpoints: "tcp -h host -p port".</summary>
        public ObjectAdapter createObjectAdapterWithEndpoints(string name, string endpoints)
        {
            return new ObjectAdapter(Endpoint(endpoints, "-h"), int.Parse(Endpoint(endpoints, "-p")));
        }

        public void destroy()
        {
            lock (connections) connections.ForEach(c => c.Close());
        }

        /// <summary>The word after option in "tcp -h host -p port".</summary>
        static string Endpoint(string endpoint, string option)
        {
            string[] words = endpoint.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return words[Array.IndexOf(words, option) + 1];
        }
    }
}
