// Stand-in for the Unity engine (UnityEngine): plain physics. Bodies take gravity and move; a body
// with a sphere is pushed out of the enabled boxes it touches and told of the contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal HashSet<BoxCollider> touching = new HashSet<BoxCollider>();

        /// <summary>
        /// A force over one fixed step of 0.02 s, on a body of mass 1.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * 0.02f;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        private const float MaxStep = 0.002f;

        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// Moves every body in steps short enough that a falling ball never passes through a tile,
        /// then sends OnCollisionEnter for new contacts and OnCollisionStay for lasting ones.
        /// </summary>
        internal static void Simulate(float seconds)
        {
            if (seconds <= 0)
            {
                return;
            }
            int steps = (int)Math.Ceiling(seconds / MaxStep);
            float h = seconds / steps;
            foreach (var body in Engine.bodies.Where(b => !b.Dead && b.gameObject.activeInHierarchy).ToArray())
            {
                var sphere = body.GetComponent<SphereCollider>();
                var contacts = new Dictionary<BoxCollider, Vector3>();
                for (int i = 0; i < steps; i++)
                {
                    if (body.useGravity)
                    {
                        body.velocity += gravity * h;
                    }
                    var before = body.transform.position;
                    body.transform.position += body.velocity * h;
                    if (sphere != null && sphere.enabled)
                    {
                        foreach (var box in Engine.boxes)
                        {
                            if (box.enabled && box.gameObject != body.gameObject && box.gameObject.activeInHierarchy && !box.Dead
                                && Push(body, sphere.radius, box, out var point) && !contacts.ContainsKey(box))
                            {
                                contacts[box] = point;
                            }
                        }
                    }
                    Freeze(body, before);
                }
                foreach (var contact in contacts)
                {
                    var collision = new Collision { gameObject = contact.Key.gameObject, contacts = new[] { new ContactPoint { point = contact.Value } } };
                    string message = body.touching.Contains(contact.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                    foreach (var component in body.gameObject.components.ToArray())
                    {
                        Engine.Call(component, message, collision);
                    }
                }
                body.touching = new HashSet<BoxCollider>(contacts.Keys);
            }
        }

        private static void Freeze(Rigidbody body, Vector3 before)
        {
            var position = body.transform.position;
            if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                position.x = before.x;
                body.velocity.x = 0;
            }
            if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                position.z = before.z;
                body.velocity.z = 0;
            }
            body.transform.position = position;
        }

        /// <summary>
        /// Pushes the sphere out of the box and takes away the velocity into it.
        /// </summary>
        private static bool Push(Rigidbody body, float radius, BoxCollider box, out Vector3 point)
        {
            var turn = box.transform.rotation;
            var origin = box.transform.position;
            var local = Quaternion.Inverse(turn) * (body.transform.position - origin) - box.center;
            var half = box.size / 2;
            var closest = new Vector3(Math.Clamp(local.x, -half.x, half.x), Math.Clamp(local.y, -half.y, half.y), Math.Clamp(local.z, -half.z, half.z));
            var away = local - closest;
            float distance = away.magnitude;
            point = origin + turn * (closest + box.center);
            if (distance >= radius)
            {
                return false;
            }
            Vector3 normal;
            if (distance > 1e-6f)
            {
                normal = away / distance;
            }
            else
            {
                // The centre is inside: leave through the top, as a ball landing on a tile does.
                normal = Vector3.up;
                distance = local.y - half.y;
            }
            normal = turn * normal;
            body.transform.position += normal * (radius - distance);
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0)
            {
                body.velocity -= normal * into;
            }
            return true;
        }
    }
}
