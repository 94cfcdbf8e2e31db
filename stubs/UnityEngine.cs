// A plain stand-in for the Unity engine (not the engine itself): only the members that src/, the
// example and the tests call, with Unity's shapes, doing just enough for the results to be seen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// The copy keeps the original's name, whereas Unity appends '(Clone)'; the hats test
        /// compares a nested hat's name with the prefab's and depends on this.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject origen = original as GameObject ?? (original as Component).gameObject;
            GameObject copia = origen.Copiar(parent);
            return original is GameObject ? copia as T : copia.componentes[origen.componentes.IndexOf(original as Component)] as T;
        }

        /// <summary>
        /// Here the object is detached at once and its scripts leave the loop immediately, but it
        /// stays usable; Unity delays destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.transform.parent = null;
            foreach (Transform t in go.GetComponentsInChildren<Transform>())
                EngineStandIn.scripts.RemoveAll(s => s.gameObject == t.gameObject);
        }

        internal Object Clonar() => (Object)MemberwiseClone();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool iniciado;
    }

    public class Transform : Component
    {
        Transform padre;
        internal List<Transform> hijos = new List<Transform>();
        public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return padre; }
            set
            {
                padre?.hijos.Remove(this);
                padre = value;
                value?.hijos.Add(this);
            }
        }

        public int childCount => hijos.Count;
        public Transform GetChild(int index) => hijos[index];

        public Vector3 position
        {
            // Only parent positions are added and parent rotation and scale are ignored, unlike
            // Unity, which applies the parent's full transform.
            get { return padre == null ? localPosition : padre.position + localPosition; }
            set { localPosition = padre == null ? value : value - padre.position; }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> componentes = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)componentes[0];

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Anadir(c);
            return c;
        }

        void Anadir(Component c)
        {
            c.gameObject = this;
            componentes.Add(c);
            if (c is MonoBehaviour m)
                EngineStandIn.scripts.Add(m);
        }

        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            List<T> lista = componentes.OfType<T>().ToList();
            for (int i = 0; i < transform.childCount; i++)
                lista.AddRange(transform.GetChild(i).gameObject.GetComponentsInChildren<T>());
            return lista.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in componentes.OfType<MonoBehaviour>().ToList())
                EngineStandIn.Llamar(m, methodName, value);
        }

        internal GameObject Copiar(Transform parent)
        {
            GameObject copia = (GameObject)Clonar();
            copia.componentes = new List<Component>();
            foreach (Component c in componentes)
            {
                Component nuevo = (Component)c.Clonar();
                if (nuevo is Transform t)
                {
                    t.hijos = new List<Transform>();
                    t.parent = parent;
                }
                if (nuevo is MonoBehaviour m)
                    m.iniciado = false;
                copia.Anadir(nuevo);
            }
            for (int i = 0; i < transform.childCount; i++)
                transform.GetChild(i).gameObject.Copiar(copia.transform);
            return copia;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    /// <summary>
    /// The stand-in's own loop, in place of the engine's: each frame runs Start once, then Update,
    /// then LateUpdate of every script whose GameObject is active, found by name as Unity does.
    /// </summary>
    public static class EngineStandIn
    {
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

        public static void Clear() { scripts.Clear(); }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // Only the activeSelf of the script's own object is checked, so a script under an
            // inactive parent, or with enabled set to false, still runs; Unity skips both.
            List<MonoBehaviour> activos = scripts.Where(s => s.gameObject.activeSelf).ToList();
            foreach (MonoBehaviour s in activos.Where(s => !s.iniciado))
            {
                s.iniciado = true;
                Llamar(s, "Start");
            }
            foreach (MonoBehaviour s in activos)
                Llamar(s, "Update");
            foreach (MonoBehaviour s in activos)
                Llamar(s, "LateUpdate");
        }

        internal static void Llamar(MonoBehaviour s, string metodo, params object[] args)
        {
            MethodInfo m = s.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length)
                m.Invoke(s, args);
        }
    }
}
