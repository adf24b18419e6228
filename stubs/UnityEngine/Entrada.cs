// Stand-in de Unity (no es Unity): teclado, ratón y ejes. El arranque pulsa y suelta teclas y fija
// los ejes del ratón; "Horizontal" y "Vertical" salen de A/D y S/W.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Tab = 9, Escape = 27, A = 97, D = 100, E = 101, S = 115, W = 119, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pulsadas = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> bajadas = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> subidas = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> ejes = new Dictionary<string, float>();

        public static void Pulsar(KeyCode tecla) { if (pulsadas.Add(tecla)) bajadas.Add(tecla); }
        public static void Soltar(KeyCode tecla) { if (pulsadas.Remove(tecla)) subidas.Add(tecla); }
        public static void FijarEje(string eje, float valor) => ejes[eje] = valor;

        public static bool GetKeyDown(KeyCode key) => bajadas.Contains(key);
        public static bool GetKeyUp(KeyCode key) => subidas.Contains(key);
        public static bool GetMouseButton(int button) => pulsadas.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => bajadas.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => subidas.Contains(KeyCode.Mouse0 + button);
        public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && bajadas.Contains(KeyCode.Mouse0);

        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return Tecla(KeyCode.D) - Tecla(KeyCode.A);
            if (axisName == "Vertical") return Tecla(KeyCode.W) - Tecla(KeyCode.S);
            return ejes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        static float Tecla(KeyCode tecla) => pulsadas.Contains(tecla) ? 1f : 0f;

        internal static void FinDeFrame()
        {
            bajadas.Clear();
            subidas.Clear();
        }

        internal static void Reiniciar()
        {
            pulsadas.Clear();
            FinDeFrame();
            ejes.Clear();
        }
    }
}
