// Stand-in for UnityEngine.Object: names, Unity's "destroyed == null", Destroy, DestroyImmediate and Instantiate (cloning a tree with its references remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// This stub uses the short type name, whereas Unity's text shows the full one, such as
        /// UnityEngine.GameObject.
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        /// <summary>Destruction happens at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyQueued) return;
            obj.destroyQueued = true;
            PlayerLoop.QueueDestroy(obj);
        }

        /// <summary>Destruction at once: the object and its children compare equal to null from here on.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // In this stub, a child object moves its whole root out of scene unloads, whereas
            // Unity warns and leaves a non-root object in its scene.
            if (go != null) go.Root.sceneName = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.all.ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject go) return Clone(go, parent);
            if (original is Component c)
            {
                GameObject clone = Clone(c.gameObject, parent);
                return clone.components[c.gameObject.components.IndexOf(c)];
            }
            // Unity can clone any Object, including assets such as ScriptableObjects and
            // materials, whereas this stub throws for anything but GameObjects and components.
            throw new ArgumentException("Instantiate: only GameObjects and components can be cloned here");
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject clone;
            using (PlayerLoop.Defer())
            {
                clone = CloneTree(original, map, pairs);
                clone.name = original.name + "(Clone)";
                foreach (var (from, to) in pairs) CopyFields(from, to, map);
                clone.transform.SetParent(parent);
                if (parent == null) clone.sceneName = SceneManagement.SceneManager.ActiveSceneName;
            }
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, detached: true);
            go.activeSelf_ = src.activeSelf_;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component nc = go.AddComponent(c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled_ = fb.enabled_;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || engineType || f.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized || f.IsNotSerialized || f.IsInitOnly || !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.localPosition = ft.localPosition;
                tt.localScale = ft.localScale;
                tt.localEulerAngles = ft.localEulerAngles;
            }
        }

        static bool Serializable(Type t)
        {
            // This stub treats any struct as serializable, whereas Unity serializes a field of a
            // custom struct type only when that struct is marked Serializable.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object e in l) nl.Add(Remap(e, map));
                    return nl;
                default:
                    return value;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        Action<AsyncOperation> onCompleted;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }

        /// <summary>Marks the operation done and raises completed on the player thread.</summary>
        public void Finish()
        {
            PlayerLoop.Post(() =>
            {
                isDone = true;
                onCompleted?.Invoke(this);
            });
        }
    }
}
