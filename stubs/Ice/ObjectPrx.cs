// Stand-in for ZeroC Ice's runtime: a proxy to one object (and facet) behind a connection.
namespace Ice
{
    public class ObjectPrx
    {
        internal Connection connection;
        internal string identity;
        internal string facet;

        /// <summary>The same object's facet, as a proxy of type T on the same connection.</summary>
        public T ice_facet<T>(string facet) where T : ObjectPrx, new()
        {
            return new T { connection = connection, identity = identity, facet = facet };
        }

        /// <summary>
        /// Sends the marshalled in-parameters; false when the server raised an error, whose text is then in outParams
        /// (a string, read with InputStream.readString). Throws an Ice.Exception when the connection fails.
        /// </summary>
        public bool ice_invoke(string operation, OperationMode mode, byte[] inParams, out byte[] outParams)
        {
            OutputStream request = new OutputStream();
            request.writeString(identity);
            request.writeString(facet);
            request.writeString(operation);
            request.writeByte((byte)mode);
            request.writeSize(inParams.Length);
            request.writeBlob(inParams);
            InputStream reply = new InputStream(connection.Invoke(request.finished()));
            bool ok = reply.readByte() != 0;
            outParams = reply.readBlob(reply.readSize());
            return ok;
        }
    }
}
