using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions queued from worker threads on the main thread, once a frame, in the order they came.
/// </summary>
public class AsyncDispatcher : MonoBehaviour
{
    static readonly Queue<Action> queue = new Queue<Action>();

    public static void Dispatcher(Action action)
    {
        lock (queue)
        {
            queue.Enqueue(action);
        }
    }

    void Update()
    {
        while (true)
        {
            Action action;
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                action = queue.Dequeue();
            }
            action();
        }
    }
}
