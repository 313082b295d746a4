// Slice: module com.XSanGo.Protocol, interface Hero (the role's "hero" facet).
namespace com.XSanGo.Protocol
{
    /// <summary>
    /// The proxy for the Hero interface; here it adds nothing to Ice.ObjectPrx.
    /// </summary>
    public class HeroPrx : Ice.ObjectPrx
    {
    }

    public class HeroView : Ice.IStreamable
    {
        public string id;
        public int templateId;

        /// <summary>
        /// Field order here is the wire order, a string id and then an int templateId, and __read
        /// mirrors it.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeString(id);
            s.writeInt(templateId);
        }

        public void __read(Ice.InputStream s)
        {
            id = s.readString();
            templateId = s.readInt();
        }
    }

    public class AttendantView : Ice.IStreamable
    {
        public byte pos;
        public string id;

        /// <summary>
        /// pos goes out as a single byte, so only values from 0 to 255 fit.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeByte(pos);
            s.writeString(id);
        }

        public void __read(Ice.InputStream s)
        {
            pos = s.readByte();
            id = s.readString();
        }
    }

    public class HeroSkillPointView : Ice.IStreamable
    {
        public int point;

        /// <summary>
        /// The only field is one int, which Ice encodes in four bytes.
        /// </summary>
        public void __write(Ice.OutputStream s)
        {
            s.writeInt(point);
        }

        public void __read(Ice.InputStream s)
        {
            point = s.readInt();
        }
    }

    public delegate void Callback_Hero_summonHero(HeroView ret);
    public delegate void Callback_Hero_setHeroEquip();
    public delegate void Callback_Hero_removeHeroEquip();
    public delegate void Callback_Hero_heroStarUp();
    /// <summary>
    /// heroColorUp's callback gets an ItemView array, so this file relies on ItemView from the Item
    /// file.
    /// </summary>
    public delegate void Callback_Hero_heroColorUp(ItemView[] ret);
    public delegate void Callback_Hero_setHeroAttendant();
    public delegate void Callback_Hero_resetAttendant(AttendantView ret);
    public delegate void Callback_Hero_getSkillPointInterval(int ret);
    public delegate void Callback_Hero_getHeroSkillView(HeroSkillPointView ret);
    public delegate void Callback_Hero_heroSkillLevelUp();
    public delegate void Callback_Hero_buyHeroSkillPoint();
    public delegate void Callback_Hero_heroRelationLevelUp();
}
