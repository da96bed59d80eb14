// Stand-in for UnityEngine.Object: the base of everything the engine holds (name, instance id, the "destroyed equals null" rule, Instantiate/Destroy/Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private readonly int _instanceId = ++s_nextId;
        private string _name = "";
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value ?? ""; }

        public int GetInstanceID() { return _instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null) return false;
            return this == o;
        }

        public override int GetHashCode() { return _instanceId; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- destroy ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored here and any object is destroyed, while
        /// Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { _destroyed = true; }

        /// <summary>
        /// Unity applies this only to root GameObjects and warns otherwise, while here a child's
        /// root is moved to the don't-destroy scene, taking its whole hierarchy with it.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original) { return Clone(original, null, false, null); }

        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, null); }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, Tuple.Create(position, rotation)); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, Tuple.Create(position, rotation)); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, Tuple.Create(position, rotation)); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, true, Tuple.Create(position, rotation)); }

        private static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var component = original as Component;
            var go = original as GameObject;
            if (go == null && component == null)
            {
                return original.CloneAsset();
            }
            GameObject source = go ?? component.gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy;
            EngineLoop.BeginDefer();
            try
            {
                copy = ObjectCloner.CloneHierarchy(source, map);
                copy.name = source.name + "(Clone)";
                Transform t = copy.transform;
                if (pose != null)
                {
                    t.SetParent(parent, false);
                    t.position = pose.Item1;
                    t.rotation = pose.Item2;
                }
                else if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldSpace)
                    {
                        t.position = source.transform.position;
                        t.rotation = source.transform.rotation;
                    }
                }
            }
            finally
            {
                EngineLoop.EndDefer();
            }
            if (go != null) return copy;
            return (Object)map[component];
        }

        internal virtual Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("_instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, ++s_nextId);
            copy._name = _name + "(Clone)";
            return copy;
        }

        // ---- find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.ComponentList)
                {
                    if (!type.IsInstanceOfType(c)) continue;
                    var b = c as Behaviour;
                    if (b != null && !b.enabled) continue;
                    result.Add(c);
                }
            }
            return result.ToArray();
        }
    }
}
