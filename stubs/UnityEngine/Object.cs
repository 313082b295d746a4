// Stand-in for Unity's engine: the base object, which compares equal to null once destroyed.
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object o)
        {
            if (o)
            {
                // Marks the object destroyed at once; Unity destroys it only after the current
                // frame's update.
                o.OnDestroyed();
            }
        }

        internal virtual void OnDestroyed() => destroyed = true;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, null) || ReferenceEquals(b, null) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object o) => o is Object ? this == (Object)o : o == null && !Alive(this);

        public override int GetHashCode() => base.GetHashCode();
    }
}
