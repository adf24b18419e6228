// Stand-in de Unity (no es Unity): el bucle de frames y el ciclo de vida de los scripts (Awake,
// OnEnable, Start, Update, OnDisable, OnDestroy), corrutinas, Invoke, Destroy y carga de escenas.
// El programa que hace de Unity (el arranque) registra las escenas y avanza los frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Motor
    {
        sealed class Rutina
        {
            public MonoBehaviour duenio;
            public IEnumerator iterador;
            public double? hasta;
            public int frame;
        }

        static readonly List<GameObject> objetos = new List<GameObject>();
        static readonly HashSet<GameObject> conservados = new HashSet<GameObject>();
        static readonly Dictionary<string, Action> escenas = new Dictionary<string, Action>();
        static readonly List<Rutina> rutinas = new List<Rutina>();
        static readonly List<(MonoBehaviour duenio, string metodo, double hasta)> invocaciones = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double hasta)> porDestruir = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> metodos = new Dictionary<(Type, string, int), MethodInfo>();
        static bool construyendo;
        static string escenaPendiente;

        /// <summary>True cuando el juego llamó a Application.Quit().</summary>
        public static bool Terminado { get; internal set; }

        public static void RegistrarEscena(string nombre, Action construir) => escenas[nombre] = construir;
        internal static bool ExisteEscena(string nombre) => escenas.ContainsKey(nombre);
        internal static void PedirEscena(string nombre) => escenaPendiente = nombre;

        /// <summary>Vuelve al estado de un programa recién arrancado: sin objetos, escenas ni tiempo.</summary>
        public static void Reiniciar()
        {
            foreach (GameObject o in objetos) o.destruido = true;
            objetos.Clear(); conservados.Clear(); escenas.Clear(); rutinas.Clear();
            invocaciones.Clear(); porDestruir.Clear();
            escenaPendiente = null;
            Terminado = false;
            Time.Reiniciar();
            Input.Reiniciar();
            PlayerPrefs.Reiniciar();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Rendering.GraphicsSettings.defaultRenderPipeline = null;
            bajoPuntero = null;
        }

        public static IEnumerable<GameObject> Objetos() => objetos.ToList();

        internal static IEnumerable<T> Componentes<T>() =>
            Objetos().Where(o => o.activeInHierarchy).SelectMany(o => o.componentes.OfType<T>());

        internal static void Registrar(GameObject o) => objetos.Add(o);

        /// <summary>Destruye todo lo que no se conserva, construye la escena y despierta sus objetos.</summary>
        public static void CargarEscena(string nombre)
        {
            escenaPendiente = null;
            foreach (GameObject o in Objetos().Where(o => o.transform.parent == null && !conservados.Contains(o)))
                DestruirAhora(o);
            int desde = objetos.Count;
            construyendo = true;
            try { escenas[nombre](); }
            finally { construyendo = false; }
            Console.WriteLine("[Escena] " + nombre);
            foreach (GameObject o in objetos.Skip(desde).Where(o => o.transform.parent == null).ToList())
                if (o.activeSelf) CambioDeActividad(o, true);
        }

        internal static void ComponenteNuevo(Component c)
        {
            if (!construyendo && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Despertar(mb);
        }

        static void Despertar(MonoBehaviour mb)
        {
            mb.despierto = true;
            Llamar(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Llamar(mb, "OnEnable");
        }

        /// <summary>Lleva OnEnable / OnDisable (y el primer Awake) a los scripts de un objeto y sus hijos.</summary>
        internal static void CambioDeActividad(GameObject o, bool activo)
        {
            if (construyendo) return;
            foreach (MonoBehaviour mb in o.componentes.OfType<MonoBehaviour>().ToList())
            {
                if (activo && !mb.despierto) Despertar(mb);
                else if (mb.despierto && mb.enabled) Llamar(mb, activo ? "OnEnable" : "OnDisable");
            }
            foreach (Transform h in o.transform.hijos.ToList())
                if (h.gameObject.activeSelf) CambioDeActividad(h.gameObject, activo);
        }

        /// <summary>Llama a un método del script por su nombre, privado o heredado, como hace Unity.</summary>
        internal static void Llamar(MonoBehaviour mb, string metodo, params object[] args)
        {
            Type tipo = mb.GetType();
            if (!metodos.TryGetValue((tipo, metodo, args.Length), out MethodInfo m))
            {
                for (Type t = tipo; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == metodo && x.GetParameters().Length == args.Length);
                metodos[(tipo, metodo, args.Length)] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        /// <summary>Manda un mensaje a todos los scripts del objeto.</summary>
        internal static void Enviar(GameObject o, string metodo, params object[] args)
        {
            foreach (MonoBehaviour mb in o.componentes.OfType<MonoBehaviour>().ToList()) Llamar(mb, metodo, args);
        }

        public static void Frame()
        {
            Time.Avanzar();
            IniciarPendientes();
            Physics.Paso();
            foreach (MonoBehaviour mb in Scripts())
            {
                if (!Vivo(mb)) continue;
                Iniciar(mb);
                Llamar(mb, "Update");
            }
            foreach (Rutina r in rutinas.ToList())
            {
                if (r.duenio == null || !r.duenio.gameObject.activeInHierarchy) rutinas.Remove(r);
                else if (r.hasta.HasValue ? Time.tiempo >= r.hasta - 1e-6 : r.frame < Time.frameCount)
                    if (!Avanzar(r)) rutinas.Remove(r);
            }
            foreach (var i in invocaciones.Where(i => Time.tiempo >= i.hasta - 1e-6).ToList())
            {
                invocaciones.Remove(i);
                // A method name that matches nothing is skipped silently, because Llamar returns
                // when no method is found; Unity logs an error for an Invoke target it can't call.
                if (i.duenio != null) Llamar(i.duenio, i.metodo);
            }
            Renderer.Visibilidad();
            foreach (var d in porDestruir.Where(d => Time.tiempo >= d.hasta - 1e-6).ToList())
            {
                porDestruir.Remove(d);
                DestruirAhora(d.obj);
            }
            if (escenaPendiente != null) CargarEscena(escenaPendiente);
            Input.FinDeFrame();
        }

        static List<MonoBehaviour> Scripts() => Componentes<MonoBehaviour>().Where(mb => mb.enabled && mb.despierto).ToList();

        /// <summary>Start de los scripts que aún no lo recibieron; también antes de un clic o un hover.</summary>
        static void IniciarPendientes()
        {
            foreach (MonoBehaviour mb in Scripts()) if (Vivo(mb)) Iniciar(mb);
        }

        static bool Vivo(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy;

        static void Iniciar(MonoBehaviour mb)
        {
            if (mb.iniciado) return;
            mb.iniciado = true;
            Llamar(mb, "Start");
        }

        internal static Coroutine IniciarCorrutina(MonoBehaviour mb, IEnumerator iterador)
        {
            var r = new Rutina { duenio = mb, iterador = iterador };
            if (Avanzar(r)) rutinas.Add(r);
            return new Coroutine();
        }

        static bool Avanzar(Rutina r)
        {
            try
            {
                if (!r.iterador.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                return false;
            }
            r.frame = Time.frameCount;
            // Only WaitForSeconds delays by time. Any other yielded value, including a nested
            // IEnumerator or Coroutine, resumes on the next frame, whereas Unity waits for a
            // nested coroutine to finish.
            r.hasta = r.iterador.Current is WaitForSeconds w ? Time.tiempo + w.segundos : (double?)null;
            return true;
        }

        internal static void Invocar(MonoBehaviour mb, string metodo, float segundos) =>
            invocaciones.Add((mb, metodo, Time.tiempo + segundos));

        internal static void Destruir(Object obj, float segundos)
        {
            if (obj != null) porDestruir.Add((obj, Time.tiempo + segundos));
        }

        static void DestruirAhora(Object obj)
        {
            if (obj == null) return;
            if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.despierto)
                {
                    if (mb.enabled && c.gameObject.activeInHierarchy) Llamar(mb, "OnDisable");
                    Llamar(mb, "OnDestroy");
                }
                c.gameObject.componentes.Remove(c);
                c.destruido = true;
                return;
            }
            var o = (GameObject)obj;
            if (o.activeInHierarchy) CambioDeActividad(o, false);
            Apagar(o);
            o.transform.padre?.hijos.Remove(o.transform);
        }

        static void Apagar(GameObject o)
        {
            foreach (MonoBehaviour mb in o.componentes.OfType<MonoBehaviour>().Where(mb => mb.despierto)) Llamar(mb, "OnDestroy");
            foreach (Transform h in o.transform.hijos) Apagar(h.gameObject);
            o.destruido = true;
            objetos.Remove(o);
            conservados.Remove(o);
        }

        internal static void Conservar(Object obj)
        {
            // A component or child object makes its whole root survive scene loads here; Unity
            // only accepts root GameObjects and logs a warning otherwise.
            GameObject o = obj is Component c ? c.gameObject : (GameObject)obj;
            while (o.transform.parent != null) o = o.transform.parent.gameObject;
            conservados.Add(o);
        }

        /// <summary>Copia el objeto con sus hijos, componentes y valores; la copia despierta enseguida.</summary>
        internal static Object Instanciar(Object original, Vector3 posicion, Quaternion rotacion)
        {
            var mapa = new Dictionary<Object, Object>();
            bool antes = construyendo;
            construyendo = true;
            GameObject copia;
            // The cast accepts only a GameObject, so instantiating a component throws here,
            // whereas Unity copies the component's whole GameObject and returns the copy's
            // component.
            try { copia = Clonar((GameObject)original, mapa); }
            finally { construyendo = antes; }
            foreach (Component c in mapa.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object valor && mapa.TryGetValue(valor, out Object nuevo)) f.SetValue(c, nuevo);
            copia.transform.position = posicion;
            copia.transform.rotation = rotacion;
            if (copia.activeSelf) CambioDeActividad(copia, true);
            return copia;
        }

        static readonly MethodInfo copiarMiembros = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static GameObject Clonar(GameObject o, Dictionary<Object, Object> mapa)
        {
            // The copy keeps the original name unchanged; Unity appends "(Clone)" to it.
            var copia = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            copia.SetActive(o.activeSelf);
            copia.transform.localPosition = o.transform.localPosition;
            copia.transform.localRotation = o.transform.localRotation;
            mapa[o] = copia;
            mapa[o.transform] = copia.transform;
            foreach (Component c in o.componentes.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, including private and non-serialized ones,
                // and shares lists, arrays and other referenced objects with the original; Unity
                // copies only serialized fields and gives the copy its own lists and arrays.
                var k = (Component)copiarMiembros.Invoke(c, null);
                k.gameObject = copia;
                if (k is MonoBehaviour mb) mb.despierto = mb.iniciado = false;
                copia.componentes.Add(k);
                mapa[c] = k;
            }
            foreach (Transform h in o.transform.hijos)
            {
                Transform hijo = Clonar(h.gameObject, mapa).transform;
                hijo.padre = copia.transform;
                copia.transform.hijos.Add(hijo);
            }
            return copia;
        }
    }
}
