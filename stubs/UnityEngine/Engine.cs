// Stand-in for the Unity engine's player loop (internal to the stand-ins): scene objects, messages, frames, coroutines, Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs one frame at a time in this order: posted actions, Start, Update, coroutines,
    /// after-update handlers, due destroys, then a pending scene load. Unlike Unity, it never sends
    /// OnDestroy when a GameObject or component is destroyed.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static int FrameCount;
        internal static event Action AfterUpdate;

        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        private static readonly List<Component> Awoken = new List<Component>();
        private static readonly List<Component> Held = new List<Component>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<Type, int> Orders = new Dictionary<Type, int>();
        private static bool _sorted = true;
        private static int _hold;

        internal static void Post(Action action)
        {
            Posted.Enqueue(action);
        }

        internal static GameObject NewPrefabObject(string name)
        {
            return new GameObject(name, false);
        }

        internal static void Hold()
        {
            _hold++;
        }

        internal static void Release()
        {
            if (--_hold > 0)
            {
                return;
            }
            Component[] held = Held.ToArray();
            Held.Clear();
            Array.Sort(held, Compare);
            foreach (Component c in held)
            {
                Refresh(c);
            }
        }

        internal static void Refresh(Component c)
        {
            if (_hold > 0)
            {
                Held.Add(c);
                return;
            }
            GameObject go = c.Owner;
            if (c.Destroyed || go == null || !go.InScene || !go.activeInHierarchy)
            {
                SetLive(c, false);
                return;
            }
            if (!c.Awoken)
            {
                c.Awoken = true;
                Awoken.Add(c);
                _sorted = false;
                Call(c, "Awake");
                if (c.Destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            SetLive(c, c.IsEnabled);
        }

        private static void SetLive(Component c, bool live)
        {
            if (c.Live != live)
            {
                c.Live = live;
                Call(c, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (!go.InScene)
            {
                return;
            }
            foreach (Component c in go.Components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void LeaveScene(GameObject go)
        {
            go.InScene = false;
            foreach (Component c in go.Components)
            {
                SetLive(c, false);
            }
            foreach (Transform child in go.transform.Children)
            {
                LeaveScene(child.gameObject);
            }
        }

        internal static int OrderOf(Type type)
        {
            if (!Orders.TryGetValue(type, out int order))
            {
                DefaultExecutionOrder attribute = type.GetCustomAttribute<DefaultExecutionOrder>(true);
                Orders[type] = order = attribute == null ? 0 : attribute.order;
            }
            return order;
        }

        private static int Compare(Component a, Component b)
        {
            int byOrder = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
            return byOrder != 0 ? byOrder : a.InstanceId.CompareTo(b.InstanceId);
        }

        internal static void Call(Component c, string method, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), method, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(c, args.Length == 0 ? null : args);
                // Any message that returns an IEnumerator becomes a coroutine here, including
                // Awake, OnEnable and Update. Unity runs such an iterator only for Start and a few
                // event messages, and does not run one returned by Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            if (Methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            Methods[key] = found;
            return found;
        }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (Component c in Sorted())
            {
                if (!c.Destroyed && c.Owner.activeInHierarchy)
                {
                    Call(c, method, args);
                }
            }
        }

        private static Component[] Sorted()
        {
            if (!_sorted)
            {
                Awoken.Sort(Compare);
                _sorted = true;
            }
            return Awoken.ToArray();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // In this stub the coroutine starts even when the owner's GameObject is inactive;
            // Unity logs an error and starts nothing. RunCoroutines then ends it on the next
            // frame.
            Coroutine co = new Coroutine(owner, routine);
            Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool moved;
            try
            {
                moved = co.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                moved = false;
            }
            if (!moved)
            {
                co.Done = true;
                return;
            }
            object current = co.Routine.Current;
            co.Waiting = current;
            co.ResumeFrame = FrameCount + 1;
            // Only WaitForSeconds and an unfinished AsyncOperation hold a coroutine longer than
            // one frame. A yielded Coroutine is waited on for one frame only, whereas Unity waits
            // until that coroutine ends.
            co.ResumeTime = current is WaitForSeconds w ? Time.time + w.Seconds : 0f;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.Owner.Destroyed || !co.Owner.Owner.activeInHierarchy)
                {
                    co.Done = true;
                }
                else if (FrameCount >= co.ResumeFrame && Time.time >= co.ResumeTime
                    && !(co.Waiting is AsyncOperation op && !op.isDone))
                {
                    Step(co);
                }
            }
            Coroutines.RemoveAll(co => co.Done);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                Transform parent = go.transform.parent;
                DisableTree(go);
                DestroyTree(go);
                if (parent != null)
                {
                    parent.Children.Remove(go.transform);
                }
                Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                SetLive(c, false);
                c.Destroyed = true;
                c.Owner.Components.Remove(c);
                Awoken.Remove(c);
            }
        }

        private static void DisableTree(GameObject go)
        {
            foreach (Component c in go.Components.ToArray())
            {
                SetLive(c, false);
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                DisableTree(child.gameObject);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.Components.ToArray())
            {
                c.Destroyed = true;
                Awoken.Remove(c);
            }
            go.Destroyed = true;
            foreach (Transform child in go.transform.Children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        internal static void RunFrame()
        {
            Time.BeginFrame();
            for (int n = Posted.Count; n > 0 && Posted.TryDequeue(out Action action); n--)
            {
                Guard(action);
            }
            for (List<Component> starting = Starting(); starting.Count > 0; starting = Starting())
            {
                foreach (Component c in starting)
                {
                    if (c.Live && !c.Started)
                    {
                        c.Started = true;
                        Call(c, "Start");
                    }
                }
            }
            RunMessage("Update");
            RunCoroutines();
            if (AfterUpdate != null)
            {
                foreach (Action handler in AfterUpdate.GetInvocationList())
                {
                    Guard(handler);
                }
            }
            for (int i = 0; i < DestroyQueue.Count; i++)
            {
                if (DestroyQueue[i].Value <= Time.time)
                {
                    Object obj = DestroyQueue[i].Key;
                    DestroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            SceneManager.LoadPending();
            FrameCount++;
        }

        private static List<Component> Starting()
        {
            List<Component> list = new List<Component>();
            foreach (Component c in Sorted())
            {
                if (c.Live && !c.Started)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        private static void RunMessage(string method)
        {
            foreach (Component c in Sorted())
            {
                if (c.Live && c.Started)
                {
                    Call(c, method);
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
