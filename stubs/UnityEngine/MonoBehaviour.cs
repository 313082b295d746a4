// Stand-in for Unity's engine: script components and their coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object waitFor;
        int steppedFrame = -1;

        /// <summary>
        /// Only WWW, Coroutine and AsyncOperation values hold a routine back past the next frame;
        /// in Unity, WaitForSeconds and similar instructions also delay it.
        /// </summary>
        bool Waiting() => steppedFrame == Time.frameCount || (waitFor is WWW w && !w.isDone)
            || (waitFor is Coroutine c && !c.done) || (waitFor is AsyncOperation op && !op.isDone);

        // Runs the routine to its next yield once what it waits for is over; ends it with its owner.
        internal void Step()
        {
            if (done || (owner && Waiting()))
            {
                return;
            }
            steppedFrame = Time.frameCount;
            try
            {
                if (owner && routine.MoveNext())
                {
                    waitFor = routine.Current;
                    return;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
            done = true;
            Host.coroutines.Remove(this);
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            System.GC.Collect();
            return new AsyncOperation { isDone = true };
        }
    }
}
