// Stand-in de Unity (no es Unity): tiempo, registro, cursor, datos en disco (persistentDataPath,
// PlayerPrefs, JsonUtility) y carga de escenas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Cada frame del arranque dura 0,02 s de tiempo real.</summary>
        const float Paso = 0.02f;
        internal static double tiempo;

        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time => (float)tiempo;
        public static int frameCount { get; private set; }

        internal static void Avanzar()
        {
            frameCount++;
            deltaTime = Paso * timeScale;
            tiempo += deltaTime;
        }

        internal static void Reiniciar()
        {
            tiempo = 0;
            frameCount = 0;
            deltaTime = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[Aviso] " + message);
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>La carpeta de PERSISTENT_DATA_PATH, o una fija bajo la carpeta del usuario.</summary>
        public static string persistentDataPath
        {
            get
            {
                string ruta = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(ruta))
                    ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".juego-de-magia");
                Directory.CreateDirectory(ruta);
                return ruta;
            }
        }

        /// <summary>
        /// Only raises Terminado; scripts keep running until the code that steps frames stops,
        /// unlike a Unity build, where the player closes.
        /// </summary>
        public static void Quit() => Motor.Terminado = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> valores;

        static string Ruta => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>Se leen del disco la primera vez que se piden en cada ejecución.</summary>
        static Dictionary<string, int> Valores => valores ??= File.Exists(Ruta)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(Ruta))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Valores.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Valores[key] = value;
        public static void Save() => File.WriteAllText(Ruta, JsonSerializer.Serialize(Valores));
        internal static void Reiniciar() => valores = null;
    }

    /// <summary>Escribe y lee los campos públicos, como JsonUtility.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions plano = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions indentado = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        /// <summary>
        /// System.Text.Json also writes public properties and skips private [SerializeField]
        /// fields; Unity's JsonUtility does the opposite in both cases.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? indentado : plano);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plano);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>La escena se carga al final del frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Motor.ExisteEscena(sceneName)) Motor.PedirEscena(sceneName);
            else Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
        }
    }
}
