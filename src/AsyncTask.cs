using System;

/// <summary>
/// One queued request of GameSession: prepare writes the arguments and returns the proxy to call,
/// eventResponse reads the reply on the main thread.
/// </summary>
public class AsyncTask
{
    /// <summary>The operation called on the proxy.</summary>
    public string name;
    /// <summary>The int given to GameSession.CreateAsyncTask, kept as given (nothing here uses it).</summary>
    public int arg;
    public Func<Ice.OutputStream, Ice.ObjectPrx> prepare;
    public Action<Ice.InputStream> eventResponse;
}
