// Slice: module com.XSanGo.Protocol, interface Item (the role's "item" facet).
namespace com.XSanGo.Protocol
{
    public class ItemPrx : Ice.ObjectPrx
    {
    }

    public class ItemView : Ice.IStreamable
    {
        public string id;
        public int num;

        /// <summary>
        /// Writes id and then num, and __read reads them back in that order, so the two methods
        /// must change together.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeString(id);
            s.writeInt(num);
        }

        public void __read(Ice.InputStream s)
        {
            id = s.readString();
            num = s.readInt();
        }
    }

    public delegate void Callback_Item_sale();
    public delegate void Callback_Item_useItem();
    /// <summary>
    /// useChestItem's callback gets its items as an ItemView array, the same type that
    /// heroColorUp's callback gets in Hero.
    /// </summary>
    public delegate void Callback_Item_useChestItem(ItemView[] ret);
}
