// Stand-in for the Unity engine's player loop: one call runs one frame of the scene, another quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal class Call
        {
            public MonoBehaviour behaviour;
            public string method;
            public double due;
        }

        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static List<Call> invokes = new List<Call>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        internal static double time;

        internal static MonoBehaviour[] Live()
        {
            return behaviours.Where(b => b.gameObject.activeInHierarchy).ToArray();
        }

        internal static void AwakeDue()
        {
            foreach (MonoBehaviour b in Live())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
            }
        }

        /// <summary>
        /// Awake and Start where due, Update, coroutines, due Invokes, LateUpdate, then the frame's destroys.
        /// </summary>
        public static void Frame()
        {
            time += Time.deltaTime;
            AwakeDue();
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            foreach (MonoBehaviour b in Live())
                if (b.started)
                    b.Send("Update");
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in coroutines.ToArray())
                if (c.Key.gameObject.activeInHierarchy)
                    Step(c.Key, c.Value);
            foreach (Call call in invokes.Where(i => i.due <= time + 1e-4).ToArray())
            {
                invokes.Remove(call);
                if (call.behaviour)
                    call.behaviour.Send(call.method);
            }
            foreach (MonoBehaviour b in Live())
                if (b.started)
                    b.Send("LateUpdate");
            foreach (GameObject go in destroyQueue.ToArray())
            {
                go.transform.SetParent(null);
                Kill(go);
            }
            destroyQueue.Clear();
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                // A coroutine that throws is dropped, as in Unity, but the exception is written
                // here as a plain log line of its type name and message, where Unity logs it as an
                // error with its stack trace.
                Debug.Log(e.GetType().Name + ": " + e.Message);
            }
            if (!more)
                coroutines.RemoveAll(c => c.Value == routine);
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed)
                return;
            go.destroyed = true;
            foreach (Component component in go.components)
            {
                component.destroyed = true;
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null && b.awoken)
                    b.Send("OnDestroy");
                behaviours.Remove(b);
                coroutines.RemoveAll(c => c.Key == b);
            }
            for (int i = 0; i < go.transform.childCount; i++)
                Kill(go.transform.GetChild(i).gameObject);
        }

        /// <summary>
        /// Quits the game: what is left gets OnDestroy, and the loop starts empty.
        /// </summary>
        public static void Quit()
        {
            // Quitting here only sends OnDestroy to what is left, while Unity also sends
            // OnApplicationQuit before it destroys the scene's objects.
            foreach (MonoBehaviour b in behaviours.ToArray())
                Kill(b.gameObject);
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
        }
    }
}
