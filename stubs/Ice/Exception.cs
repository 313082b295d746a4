// Stand-in for ZeroC Ice's runtime: the exceptions a call can raise and the callback that reports one.
namespace Ice
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }

    public delegate void ExceptionCallback(Exception ex);
}
