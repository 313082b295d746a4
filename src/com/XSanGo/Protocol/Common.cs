// Slice: module com.XSanGo.Protocol, the shared structs.
namespace com.XSanGo.Protocol
{
    public class IntIntPair : Ice.IStreamable
    {
        public int first;
        public int second;

        /// <summary>
        /// Writes the two ints in field order, and __read must read them in that same order or the
        /// values are decoded wrongly.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeInt(first);
            s.writeInt(second);
        }

        public void __read(Ice.InputStream s)
        {
            first = s.readInt();
            second = s.readInt();
        }
    }
}
