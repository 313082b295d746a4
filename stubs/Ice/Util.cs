// Stand-in for ZeroC Ice's runtime: the entry point that makes a communicator.
namespace Ice
{
    public static class Util
    {
        public static Communicator initialize()
        {
            return new Communicator();
        }
    }
}
