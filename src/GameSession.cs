/*
 * connect builds an Ice communicator and a role proxy, runs the login call on a thread-pool task
 * and polls it from a coroutine. It then sets up the hero and item sessions and steps their load
 * coroutines one after another before marking the session Connected. Requests go through a FIFO
 * queue drained by one coroutine; each call is sent off-thread and its reply is handled on the
 * main thread. The communicator reference acts as a generation token: disconnect destroys and
 * nulls it, and each coroutine compares its captured copy after every wait so work from an old
 * connection is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.XSanGo.Protocol;
using UnityEngine;
using XSanGo.Protocol;

/// <summary>
/// The connection to the game server: logs in on the role object, opens the hero and item facets,
/// runs the sessions' loads, then carries the queued requests one at a time. Calls to the server
/// go off the main thread; everything else, and every callback, runs on it.
/// </summary>
public class GameSession
{
    public enum State { Disconnected, Connecting, Connected }

    public delegate void InitExceptionCallback(Exception e);

    public static readonly GameSession Instance = new GameSession();

    public ServerInfo server;
    public string uid;
    public string token;
    public State state = State.Disconnected;
    public RolePrx role;
    public HeroPrx hero;
    public ItemPrx item;

    Ice.Communicator communicator;
    readonly Queue<AsyncTask> tasks = new Queue<AsyncTask>();
    MonoBehaviour pump;

    public static AsyncTask CreateAsyncTask(string name, int arg)
    {
        return new AsyncTask { name = name, arg = arg };
    }

    public void connect()
    {
        // Tearing down first lets connect be called again, and it also clears any requests queued
        // for the previous connection.
        disconnect();
        state = State.Connecting;
        try
        {
            communicator = Ice.Util.initialize();
            role = communicator.stringToProxy("role:tcp -h " + server.IP + " -p " + server.Port).ice_facet<RolePrx>("");
        }
        catch (Exception e)
        {
            Fail(e.Message);
            return;
        }
        // The proxy and stream are captured into locals so the worker thread does not read fields
        // that a later disconnect may null.
        RolePrx prx = role;
        Ice.OutputStream args = new Ice.OutputStream();
        args.writeString(uid);
        args.writeString(token);
        Task<byte[]> login = Task.Run(() => Call(prx, "login", args.finished()));
        UnitySingleton.Instance.StartCoroutine(FinishConnect(login, communicator));
    }

    IEnumerator FinishConnect(Task<byte[]> login, Ice.Communicator comm)
    {
        while (!login.IsCompleted)
        {
            yield return null;
        }
        if (comm != communicator) yield break; // disconnected meanwhile
        IEnumerator[] loads;
        try
        {
            // Rethrows the worker's own exception rather than its AggregateException, so Fail
            // reports the server's message.
            if (login.IsFaulted) throw login.Exception.InnerException;
            RoleView[] views = new Ice.InputStream(login.Result).readSeq<RoleView>();
            HeroSession.InitSession(this);
            ItemSession.InitSession(this);
            HeroSession.OnRoleInited(views);
            InitExceptionCallback onError = e => Fail(e.Message);
            loads = new IEnumerator[] { HeroSession.Load(this, onError), ItemSession.Load(this, onError) };
        }
        catch (Exception e)
        {
            Fail(e.Message);
            yield break;
        }
        foreach (IEnumerator load in loads)
        {
            // Each load is stepped by hand instead of being yielded whole, so exceptions from
            // MoveNext are caught and turned into Fail. C# allows no yield return inside a try
            // block that has a catch.
            while (true)
            {
                try
                {
                    if (!load.MoveNext()) break;
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                    yield break;
                }
                yield return load.Current;
                if (comm != communicator) yield break;
            }
        }
        state = State.Connected;
    }

    void Fail(string reason)
    {
        Debuger.LogError("GameSession: " + reason);
        MFUI.Tip.Toast(LangManager.GetMsg(LangMsgType.Network, "network_19") + reason);
        disconnect();
    }

    public void disconnect()
    {
        if (communicator != null) communicator.destroy();
        communicator = null;
        role = null;
        hero = null;
        item = null;
        tasks.Clear();
        state = State.Disconnected;
    }

    public void queueAsyncTask(AsyncTask task)
    {
        tasks.Enqueue(task);
        if (pump == null) // none running, or its host object was destroyed
        {
            pump = UnitySingleton.Instance;
            pump.StartCoroutine(RunTasks());
        }
    }

    IEnumerator RunTasks()
    {
        while (tasks.Count > 0)
        {
            AsyncTask task = tasks.Dequeue();
            Ice.Communicator comm = communicator;
            Ice.OutputStream args = new Ice.OutputStream();
            Task<byte[]> call;
            try
            {
                Ice.ObjectPrx prx = task.prepare(args);
                // A null proxy becomes a faulted task, so it reaches the same error path as a
                // failed call.
                if (prx == null) throw new InvalidOperationException("not connected");
                call = Task.Run(() => Call(prx, task.name, args.finished()));
            }
            catch (Exception e)
            {
                call = Task.FromException<byte[]>(e);
            }
            while (!call.IsCompleted)
            {
                yield return null;
            }
            // A task in flight during a disconnect still finishes its wait, but its reply is
            // discarded.
            if (comm != communicator) continue; // disconnected meanwhile
            try
            {
                if (call.IsFaulted) throw call.Exception.InnerException;
                task.eventResponse(new Ice.InputStream(call.Result));
            }
            catch (Exception e)
            {
                // One task's failure is logged and toasted without stopping the loop, and the next
                // task still runs.
                Debuger.LogError("GameSession " + task.name + ": " + e.Message);
                MFUI.Tip.Toast(e.Message);
            }
        }
        // Clearing pump lets the next queueAsyncTask start a fresh pump.
        pump = null;
    }

    /// <summary>Runs off the main thread; a server error becomes an exception holding its text.</summary>
    static byte[] Call(Ice.ObjectPrx prx, string operation, byte[] inParams)
    {
        byte[] outParams;
        // A false result means the server answered with an error. Its out bytes are then read as
        // one string for the exception text.
        if (!prx.ice_invoke(operation, Ice.OperationMode.Normal, inParams, out outParams))
        {
            throw new Exception(new Ice.InputStream(outParams).readString());
        }
        return outParams;
    }
}
