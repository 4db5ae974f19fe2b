/*
 * Keeps one persistent queue of delegates that any thread can add to through Run, and runs them on
 * Unity's main thread in Update, at most RunsPerFrame per frame.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GlobalComponent
{
    public class MainThreadExecuter : MonoBehaviour
    {
        public delegate void Runnable();

        private static MainThreadExecuter instance;

        private ConcurrentQueue<Runnable> runnables;

        public int RunsPerFrame = 5;

        public static MainThreadExecuter Instance
        {
            get
            {
                return instance;
            }
        }

        public void Run(Runnable runnable)
        {
            // The queue is created only in Awake of the kept instance, so callers should reach it
            // through Instance.
            runnables.Enqueue(runnable);
        }

        void Awake()
        {
            if (instance == null)
            {
                // The first instance survives scene loads and owns the queue; any later copy
                // destroys its whole GameObject.
                DontDestroyOnLoad(this);
                instance = this;
                runnables = new ConcurrentQueue<Runnable>();
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        void Update()
        {
            // Stops early once the queue is empty; the rest waits for later frames, e.g. 12 queued
            // with RunsPerFrame 5 take three frames.
            for(int i = 0; i < RunsPerFrame; i++)
            {
                Runnable runnable;
                if (runnables.TryDequeue(out runnable))
                {
                    runnable();
                }
                else
                    break;
            }
        }
    }
}
