// Stand-in de Unity (no es Unity): eventos de Unity, botones y toggles de uGUI, y UI Toolkit
// (documentos construidos desde su UXML, elementos, estilos y eventos de puntero). El arranque
// hace clic y pasa el puntero por los elementos por su nombre.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine.UIElements;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> oyentes = new List<UnityAction>();
        public void AddListener(UnityAction call) => oyentes.Add(call);
        public void Invoke() { foreach (UnityAction a in oyentes.ToList()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> oyentes = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => oyentes.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in oyentes.ToList()) a(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool _isOn = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Un valor nuevo avisa a onValueChanged.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }

    public sealed class Estilo
    {
        public DisplayStyle display = DisplayStyle.Flex;
    }

    public delegate void EventCallback<in TEventType>(TEventType evt);

    public abstract class EventBase
    {
        public VisualElement target { get; internal set; }
    }

    public abstract class EventBase<T> : EventBase where T : EventBase<T>, new() { }
    public class ClickEvent : EventBase<ClickEvent> { }
    public class PointerEnterEvent : EventBase<PointerEnterEvent> { }
    public class PointerLeaveEvent : EventBase<PointerLeaveEvent> { }

    public class VisualElement
    {
        readonly List<VisualElement> hijos = new List<VisualElement>();
        readonly HashSet<string> clases = new HashSet<string>();
        readonly List<Delegate> callbacks = new List<Delegate>();
        bool habilitado = true;

        public string name;
        public VisualElement parent { get; private set; }
        public Estilo style { get; } = new Estilo();
        public bool enabledInHierarchy => habilitado && (parent == null || parent.enabledInHierarchy);

        public void Add(VisualElement hijo)
        {
            hijo.parent = this;
            hijos.Add(hijo);
        }

        /// <summary>El primer elemento de ese tipo y nombre, empezando por este.</summary>
        public T Q<T>(string name = null) where T : VisualElement =>
            this is T t && (name == null || this.name == name) ? t : hijos.Select(h => h.Q<T>(name)).FirstOrDefault(e => e != null);

        public void SetEnabled(bool value) => habilitado = value;
        public void AddToClassList(string className) => clases.Add(className);
        public void RemoveFromClassList(string className) => clases.Remove(className);

        public void RegisterCallback<TEventType>(EventCallback<TEventType> callback) where TEventType : EventBase<TEventType>, new() =>
            callbacks.Add(callback);

        internal void Enviar<T>(T evento) where T : EventBase<T>, new()
        {
            evento.target = this;
            foreach (EventCallback<T> c in callbacks.OfType<EventCallback<T>>().ToList()) c(evento);
        }

        internal bool Mostrado => style.display != DisplayStyle.None && (parent == null || parent.Mostrado);
    }

    public class Button : VisualElement
    {
        public event Action clicked;
        internal void Pulsar() => clicked?.Invoke();
    }

    /// <summary>La vista de un UXML: sus elementos con su atributo name; los Button son botones.</summary>
    public class VisualTreeAsset : ScriptableObject
    {
        readonly string ruta;

        public VisualTreeAsset(string ruta) { this.ruta = ruta; }

        internal VisualElement Construir()
        {
            var raiz = new VisualElement();
            Agregar(raiz, XDocument.Load(Path.Combine(AppContext.BaseDirectory, ruta)).Root);
            return raiz;
        }

        static void Agregar(VisualElement padre, XElement xml)
        {
            foreach (XElement x in xml.Elements())
            {
                VisualElement e = x.Name.LocalName == "Button" ? new Button() : new VisualElement();
                e.name = (string)x.Attribute("name");
                padre.Add(e);
                Agregar(e, x);
            }
        }
    }

    public class UIDocument : MonoBehaviour
    {
        VisualElement raiz;
        public VisualTreeAsset visualTreeAsset;

        public VisualElement rootVisualElement => raiz ??= visualTreeAsset?.Construir() ?? new VisualElement();
    }
}

namespace UnityEngine
{
    public static partial class Motor
    {
        static VisualElement bajoPuntero;

        static VisualElement Elemento(string nombre) => Componentes<UIDocument>()
            .Select(d => d.rootVisualElement.Q<VisualElement>(nombre)).FirstOrDefault(e => e != null);

        /// <summary>Solo recibe eventos un elemento que se ve, de un documento activo, y habilitado.</summary>
        static bool Recibe(VisualElement e) => e != null && e.Mostrado && e.enabledInHierarchy;

        /// <summary>Clic en un elemento de UI Toolkit, o en un botón o toggle de uGUI, por su nombre.</summary>
        public static bool Clic(string nombre)
        {
            IniciarPendientes();
            VisualElement e = Elemento(nombre);
            if (Recibe(e))
            {
                e.Enviar(new ClickEvent());
                (e as UIElements.Button)?.Pulsar();
                return true;
            }
            GameObject o = GameObject.Find(nombre);
            if (o != null && o.TryGetComponent(out UI.Button boton) && boton.interactable)
                boton.onClick.Invoke();
            else if (o != null && o.TryGetComponent(out UI.Toggle toggle) && toggle.interactable)
                toggle.isOn = !toggle.isOn;
            else
                return false;
            return true;
        }

        /// <summary>Lleva el puntero al elemento (dejando el anterior); false si no existe.</summary>
        public static bool Hover(string nombre)
        {
            IniciarPendientes();
            VisualElement e = Elemento(nombre);
            if (bajoPuntero != e && Recibe(bajoPuntero)) bajoPuntero.Enviar(new PointerLeaveEvent());
            bool entra = bajoPuntero != e;
            bajoPuntero = e;
            if (entra && Recibe(e)) e.Enviar(new PointerEnterEvent());
            return e != null;
        }
    }
}
