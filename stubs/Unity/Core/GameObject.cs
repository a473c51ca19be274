// Stand-in for UnityEngine.GameObject: name, tag, active state, components, prefabs kept outside every scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool isPrefab;
        internal string sceneName;
        readonly RectTransform transform_;

        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, whereas Unity gives a plain
            // GameObject a Transform.
            transform_ = new RectTransform();
            Attach(transform_);
            all.Add(this);
            if (!detached) sceneName = SceneManagement.SceneManager.CurrentSceneForNewObjects;
        }

        /// <summary>A prefab: kept outside every scene, never awake, never updated; Instantiate clones it.</summary>
        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true) { isPrefab = true };
        }

        public Transform transform => transform_;
        public GameObject gameObject => this;

        internal GameObject Root => transform_.parent == null ? this : transform_.parent.gameObject.Root;
        internal string SceneName => Root.sceneName;

        public bool activeSelf => activeSelf_;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf_) return false;
                Transform p = transform_.parent;
                return p == null ? !isPrefab && sceneName != null : p.gameObject.activeInHierarchy;
            }
        }

        void Attach(Component c)
        {
            c.gameObject_ = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) PlayerLoop.Activate(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && transform_.parent != null) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform_.children)
            {
                if (!child.gameObject.activeSelf_) continue;
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            var before = Subtree().Select(g => (g, g.activeInHierarchy)).ToList();
            activeSelf_ = value;
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (now == was) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (now) PlayerLoop.Activate(c);
                    else PlayerLoop.Deactivate(c);
                }
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform_.children.ToList())
                foreach (GameObject g in child.gameObject.Subtree())
                    yield return g;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // In this stub, a tag that no object carries just gives null, whereas Unity throws
            // when the tag is not defined in the project's tag list.
            return all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform_.children.ToList())
                child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (Component c in components.ToList())
            {
                if (wasActive) PlayerLoop.Deactivate(c);
                // This stub calls OnDestroy on every component, even one never awoken, whereas
                // Unity calls it only on objects that were once active.
                PlayerLoop.Call(c, "OnDestroy");
                c.destroyed = true;
            }
            transform_.SetParentRaw(null);
            destroyed = true;
            all.Remove(this);
        }
    }
}
