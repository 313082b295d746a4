// Stand-in for ZeroC Ice's runtime: the dynamic servant the server side dispatches to, and what it is told of the call.
namespace Ice
{
    public abstract class Blobject
    {
        /// <summary>Return false with the error text (written by OutputStream.writeString) in outParams to raise an error.</summary>
        public abstract bool ice_invoke(byte[] inParams, out byte[] outParams, Current current);
    }

    public class Current
    {
        public string facet;
        public string operation;
        /// <summary>The connection the call came on.</summary>
        public object con;
    }
}
