// Stand-in de Unity (no es Unity): objetos, componentes, jerarquía de transforms y scripts. El
// ciclo de vida lo lleva Motor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string _nombre;
        internal bool destruido;

        public virtual string name { get => _nombre; set => _nombre = value; }

        /// <summary>Un objeto destruido se compara igual a null, como en Unity.</summary>
        internal virtual bool Muerto => destruido;

        public static bool operator ==(Object a, Object b)
        {
            bool aNulo = a is null || a.Muerto, bNulo = b is null || b.Muerto;
            return aNulo || bNulo ? aNulo && bNulo : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object otro ? this == otro : o is null && Muerto;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Motor.Destruir(obj, t);
        public static void DontDestroyOnLoad(Object obj) => Motor.Conservar(obj);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Motor.Instanciar(original, position, rotation);
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> componentes = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            componentes.Add(transform);
            Motor.Registrar(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool antes = activeInHierarchy;
            activeSelf = value;
            if (antes != activeInHierarchy) Motor.CambioDeActividad(this, !antes);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            componentes.Add(c);
            Motor.ComponenteNuevo(c);
            return c;
        }

        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only an exact name matches; Unity also accepts a path with slashes, which here finds
        /// nothing unless an object is literally named that way.
        /// </summary>
        public static GameObject Find(string name) =>
            Motor.Objetos().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        /// <summary>
        /// A tag that no active object carries gives null, even an undefined tag, for which Unity
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Motor.Objetos().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        internal override bool Muerto => destruido || gameObject.destruido;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component
    {
        internal Transform padre;
        internal readonly List<Transform> hijos = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent => padre;

        public Vector3 position
        {
            get => padre == null ? localPosition : padre.position + padre.rotation * localPosition;
            set => localPosition = padre == null ? value : Quaternion.Inverse(padre.rotation) * (value - padre.position);
        }

        public Quaternion rotation
        {
            get => padre == null ? localRotation : padre.rotation * localRotation;
            set => localRotation = padre == null ? value : Quaternion.Inverse(padre.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        /// <summary>Cambia de padre conservando la posición y la rotación en el mundo.</summary>
        public void SetParent(Transform nuevoPadre)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            // Reparenting sends no OnEnable or OnDisable even when activeInHierarchy changes,
            // unlike Unity.
            padre?.hijos.Remove(this);
            padre = nuevoPadre;
            nuevoPadre?.hijos.Add(this);
            position = p;
            rotation = r;
        }
    }

    public class Behaviour : Component
    {
        private bool _activo = true;

        public bool enabled
        {
            get => _activo;
            set
            {
                if (_activo == value) return;
                _activo = value;
                if (this is MonoBehaviour mb && mb.despierto && gameObject.activeInHierarchy)
                    Motor.Llamar(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool despierto, iniciado;

        public Coroutine StartCoroutine(IEnumerator rutina) => Motor.IniciarCorrutina(this, rutina);
        public void Invoke(string methodName, float time) => Motor.Invocar(this, methodName, time);
    }

    public sealed class Coroutine { }

    public sealed class WaitForSeconds
    {
        internal readonly float segundos;
        public WaitForSeconds(float seconds) { segundos = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
