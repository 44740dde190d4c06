// A stand-in for the Unity engine: plain box physics, with only the members that src/ calls, plus
// the step that the host calls each fixed frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        // The box stands at its transform's position.
        public override Bounds bounds => new Bounds(transform.position, size);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public enum ForceMode
    {
        Force,
        Impulse
    }

    public enum RigidbodyConstraints
    {
        FreezePositionZ = 1,
        FreezeRotation = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        // Kept, not applied: nothing here rotates.
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += force * (mode == ForceMode.Impulse ? 1 / mass : Time.fixedDeltaTime / mass);
        }

        // The force's x, y and z go along the transform's right, up and forward.
        public void AddRelativeForce(Vector3 force)
        {
            Vector3 r = transform.right, u = transform.up;
            Vector3 forward = new Vector3(r.y * u.z - r.z * u.y, r.z * u.x - r.x * u.z, r.x * u.y - r.y * u.x);
            AddForce(r * force.x + u * force.y + forward * force.z);
        }
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders()
        {
            return SceneManager.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Collider>()).Where(c => c != null).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, ~0);
        }

        /// <summary>
        /// The nearest collider that the ray enters within maxDistance. A collider that holds the
        /// ray's origin is left out, and so is one whose object's layer is not in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider collider in Colliders())
            {
                if ((layerMask & 1 << collider.gameObject.layer) != 0 && !collider.bounds.Contains(ray.origin)
                    && collider.bounds.IntersectRay(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        // Host: one fixed step. Gravity and velocity move the bodies, a falling body comes to rest on
        // top of a solid box under it, and boxes that start to touch get OnTriggerEnter or
        // OnCollisionEnter.
        public static void Simulate(float step)
        {
            List<GameObject> scene = SceneManager.objects;
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in scene.Where(o => o.activeSelf).Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                Collider own = body.GetComponent<Collider>();
                float bottom = own == null ? 0 : own.bounds.min.y;
                if (body.useGravity)
                {
                    body.velocity += Vector3.down * (9.81f * step);
                }
                body.transform.position += body.velocity * step;
                foreach (Collider other in colliders)
                {
                    if (own == null || other == own || other.isTrigger || body.velocity.y > 0)
                    {
                        continue;
                    }
                    Bounds b = own.bounds, o = other.bounds;
                    if (bottom >= o.max.y - 0.001f && b.min.y < o.max.y && b.min.x < o.max.x && b.max.x > o.min.x && b.min.z < o.max.z && b.max.z > o.min.z)
                    {
                        body.transform.position += new Vector3(0, o.max.y - b.min.y, 0);
                        body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    }
                }
            }

            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        if (a.isTrigger || b.isTrigger)
                        {
                            a.gameObject.SendMessage("OnTriggerEnter", b);
                            b.gameObject.SendMessage("OnTriggerEnter", a);
                        }
                        else
                        {
                            a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
                            b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a });
                        }
                        // A message that loaded another scene ends the step.
                        if (SceneManager.objects != scene)
                        {
                            return;
                        }
                    }
                }
            }
            contacts = touching;
        }
    }
}
