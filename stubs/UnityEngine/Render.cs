// Stand-in de Unity (no es Unity): no dibuja nada. La cámara (60 grados, 16:9) decide qué
// renderers se ven y avisa con OnBecameVisible / OnBecameInvisible; el Animator guarda sus
// parámetros y dispara los eventos de animación que el arranque ata a un trigger; el pipeline URP
// solo guarda sus features y su estado.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;

        public static Camera main => Motor.Componentes<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float MedioAlto(float distancia) => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * distancia;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float alto = MedioAlto(position.z);
            var local = new Vector3((position.x * 2 - 1) * alto * aspect, (position.y * 2 - 1) * alto, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origen = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origen, origen - transform.position);
        }

        internal bool Ve(Vector3 punto)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (punto - transform.position);
            float alto = MedioAlto(p.z);
            return p.z >= nearClipPlane && Math.Abs(p.y) <= alto && Math.Abs(p.x) <= alto * aspect;
        }
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> valores = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => valores[name] = value;
        public void SetFloat(string name, float value) => valores[name] = value;
    }

    public class Renderer : Component
    {
        MaterialPropertyBlock bloque;
        public bool isVisible { get; private set; }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.valores.Clear();
            if (bloque != null) foreach (var kv in bloque.valores) properties.valores[kv.Key] = kv.Value;
        }

        /// <summary>Guarda una copia del bloque; null lo quita.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            bloque = null;
            if (properties == null) return;
            bloque = new MaterialPropertyBlock();
            foreach (var kv in properties.valores) bloque.valores[kv.Key] = kv.Value;
        }

        public bool HasPropertyBlock() => bloque != null;

        internal static void Visibilidad()
        {
            Camera camara = Camera.main;
            foreach (Renderer r in Motor.Componentes<Renderer>().ToList())
            {
                // Visibility comes from Camera.main alone, testing only the transform's position
                // as a single point and with no far limit; Unity uses the renderer's bounds and
                // counts every camera, so objects that are partly in view or off to the side can
                // differ.
                bool visible = camara != null && camara.Ve(r.transform.position);
                if (visible == r.isVisible) continue;
                r.isVisible = visible;
                Motor.Enviar(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, string> eventos = new Dictionary<string, string>();

        /// <summary>Lo hace el arranque: al activarse el trigger se manda el evento de animación.</summary>
        public void VincularEvento(string trigger, string metodo) => eventos[trigger] = metodo;

        public void SetBool(string name, bool value) => bools[name] = value;
        public void ResetTrigger(string name) => triggers.Remove(name);

        /// <summary>
        /// The trigger is never consumed and a bound event fires at once, with no state machine; in
        /// Unity a trigger stays set until a transition uses it, and events fire from the clips
        /// that play.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (eventos.TryGetValue(name, out string metodo)) Motor.Enviar(gameObject, metodo);
        }
    }

    /// <summary>No dibuja nada.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }

    public static class GraphicsSettings
    {
        public static RenderPipelineAsset defaultRenderPipeline;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public ScriptableRendererData[] rendererDataList = new ScriptableRendererData[0];
    }

    public class ScriptableRendererData : ScriptableObject
    {
        public List<ScriptableRendererFeature> rendererFeatures = new List<ScriptableRendererFeature>();
    }

    public class UniversalRendererData : ScriptableRendererData { }

    public class ScriptableRendererFeature : ScriptableObject
    {
        public bool isActive { get; private set; } = true;
        public void SetActive(bool active) => isActive = active;
    }
}
