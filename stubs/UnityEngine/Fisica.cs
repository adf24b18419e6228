// Stand-in de Unity (no es Unity): física simple. Cada collider es una caja alineada con los ejes
// del mundo; los Rigidbody no cinemáticos avanzan con su velocidad; los solapes que empiezan o
// terminan mandan OnTriggerEnter / OnTriggerExit / OnCollisionEnter. No hay otra respuesta.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;
        public bool enabled = true;

        public Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class BoxCollider : Collider { }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>Se mueve de inmediato; nunca baja de un suelo plano en y = 0.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 p = transform.position + motion;
            float suelo = size.y / 2 - center.y;
            isGrounded = p.y <= suelo + 1e-4f;
            if (isGrounded) p.y = suelo;
            transform.position = p;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool isKinematic;
    }

    public class Collision
    {
        public Collider collider { get; }
        internal Collision(Collider otro) { collider = otro; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contactos = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>El collider enabled más cercano de las capas de la máscara; triggers incluidos.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var rayo = new Ray(origin, direction);
            foreach (Collider c in Motor.Componentes<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Corta(rayo, c.bounds, out float t) && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = t, point = rayo.origin + rayo.direction * t };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Método de las franjas; un rayo que nace dentro de la caja no la corta.</summary>
        static bool Corta(Ray r, Bounds b, out float t)
        {
            float entrada = 0f, salida = float.MaxValue;
            bool dentro = true;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], min = b.min[i], max = b.max[i];
                if (o <= min || o >= max) dentro = false;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                entrada = Math.Max(entrada, Math.Min(t1, t2));
                salida = Math.Min(salida, Math.Max(t1, t2));
                if (entrada > salida) return false;
            }
            t = entrada;
            return !dentro;
        }

        static bool Mueve(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;

        static bool Solapan(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
                if (a.max[i] <= b.min[i] || b.max[i] <= a.min[i]) return false;
            return true;
        }

        internal static void Paso()
        {
            foreach (Rigidbody rb in Motor.Componentes<Rigidbody>().Where(rb => !rb.isKinematic))
                rb.transform.position += rb.linearVelocity * Time.deltaTime;

            List<Collider> cols = Motor.Componentes<Collider>().Where(c => c.enabled).ToList();
            var ahora = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].gameObject != cols[j].gameObject && (Mueve(cols[i]) || Mueve(cols[j])) && Solapan(cols[i].bounds, cols[j].bounds))
                        ahora.Add((cols[i], cols[j]));

            var antes = contactos;
            contactos = ahora;
            foreach (var (a, b) in ahora.Where(p => !antes.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Motor.Enviar(a.gameObject, "OnTriggerEnter", b);
                    Motor.Enviar(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Motor.Enviar(a.gameObject, "OnCollisionEnter", new Collision(b));
                    Motor.Enviar(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
            foreach (var (a, b) in antes.Where(p => !ahora.Contains(p) && p.Item1 != null && p.Item2 != null && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                Motor.Enviar(a.gameObject, "OnTriggerExit", b);
                Motor.Enviar(b.gameObject, "OnTriggerExit", a);
            }
        }
    }
}
