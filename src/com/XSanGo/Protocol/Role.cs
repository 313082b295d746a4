// Slice: module com.XSanGo.Protocol, interface Role (login replies the account's roles).
namespace com.XSanGo.Protocol
{
    public class RolePrx : Ice.ObjectPrx
    {
    }

    public class RoleView : Ice.IStreamable
    {
        public string id;
        public string name;

        /// <summary>
        /// Writes id and then name as two strings; because both are strings, a different order in
        /// __read would not fail but would swap the two values.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeString(id);
            s.writeString(name);
        }

        public void __read(Ice.InputStream s)
        {
            id = s.readString();
            name = s.readString();
        }
    }
}
