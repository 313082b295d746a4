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
            string endpoints = str.Substring(colon + 1);
            Connection con = new Connection(OptionValue(endpoints, "-h"), int.Parse(OptionValue(endpoints, "-p")));
            lock (connections) connections.Add(con);
            return new ObjectPrx { connection = con, identity = str.Substring(0, colon), facet = "" };
        }

        /// <summary>endpoints: "tcp -h host -p port".</summary>
        public ObjectAdapter createObjectAdapterWithEndpoints(string name, string endpoints)
        {
            return new ObjectAdapter(OptionValue(endpoints, "-h"), int.Parse(OptionValue(endpoints, "-p")));
        }

        public void destroy()
        {
            lock (connections) connections.ForEach(c => c.Close());
        }

        /// <summary>The word after option in "tcp -h host -p port".</summary>
        static string OptionValue(string endpoints, string option)
        {
            string[] words = endpoints.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return words[Array.IndexOf(words, option) + 1];
        }
    }
}
