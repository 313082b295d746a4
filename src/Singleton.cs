/// <summary>One lazily made instance of T, made on the first GetInstance.</summary>
public class Singleton<T> where T : class, new()
{
    static T instance;
    static readonly object sync = new object();

    public static T GetInstance()
    {
        lock (sync)
        {
            if (instance == null) instance = new T();
            return instance;
        }
    }
}
