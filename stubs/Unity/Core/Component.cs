// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken, started, enableCalled;

        public GameObject gameObject => gameObject_;
        public Transform transform => gameObject_.transform;

        public override string name
        {
            get => gameObject_ != null ? gameObject_.name : base.name;
            set { if (gameObject_ != null) gameObject_.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => gameObject_.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject_.GetComponentInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal override void DestroyNow()
        {
            if (destroyed || this is Transform) return;
            if (gameObject_.activeInHierarchy) PlayerLoop.Deactivate(this);
            PlayerLoop.Call(this, "OnDestroy");
            gameObject_.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;

        public bool enabled
        {
            get => enabled_;
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (gameObject_ == null || !gameObject_.activeInHierarchy || !awoken) return;
                if (value) PlayerLoop.Activate(this);
                else PlayerLoop.Deactivate(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (gameObject_ == null || !gameObject_.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => parent_;
            set => SetParent(value);
        }

        /// <summary>
        /// World position here only adds the parents' local positions, unlike Unity, which also
        /// applies each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parent_ == null ? localPosition : parent_.position + localPosition;
            set => localPosition = parent_ == null ? value : value - parent_.position;
        }

        /// <summary>
        /// Euler angles are summed per axis here, unlike Unity, which composes the parents'
        /// rotations.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => parent_ == null ? localEulerAngles : parent_.eulerAngles + localEulerAngles;
            set => localEulerAngles = parent_ == null ? value : value - parent_.eulerAngles;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// A root gives 0 here, unlike Unity, which gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parent_ == null ? 0 : parent_.children.IndexOf(this);

        public void SetAsLastSibling()
        {
            if (parent_ == null) return;
            parent_.children.Remove(this);
            parent_.children.Add(this);
        }

        /// <summary>
        /// This keeps localPosition, so the world position shifts, unlike Unity's SetParent, which
        /// by default keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            if (newParent == null && parent_ != null) go.sceneName = parent_.gameObject.SceneName;
            SetParentRaw(newParent);
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (GameObject g in go.Subtree())
                if (g.activeSelf_)
                    foreach (Component c in g.components.ToArray())
                        if (now) PlayerLoop.Activate(c); else PlayerLoop.Deactivate(c);
        }

        internal void SetParentRaw(Transform newParent)
        {
            parent_?.children.Remove(this);
            parent_ = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// Maps straight to localPosition here, unlike Unity, where it is measured from the
        /// anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, stopped;
        internal float resumeAt = -1f;
        internal int resumeFrame = -1;
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
