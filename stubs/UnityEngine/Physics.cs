// Stands in for the Unity engine's physics, which is not rebuilt: wheeled bodies drive on their
// ground plane, other bodies fall, sphere triggers send OnTriggerEnter, rays meet spheres. There is
// no collision response between solid bodies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Nothing in this stub reads this field, whereas in Unity it is the point that forces act
        /// on and that the body turns round.
        /// </summary>
        public Vector3 centerOfMass;
        public bool useGravity = true;
        public float mass = 1;

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force / mass * Engine.Step;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() != null) return t.gameObject.GetComponent<Rigidbody>();
                return null;
            }
        }
    }

    /// <summary>The one shape: a sphere round the object's position.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class WheelCollider : Collider
    {
        public float steerAngle, motorTorque, brakeTorque;
        public float radius = 0.5f;
        public float rpm { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        const float Gravity = 9.81f;
        const float RollingDrag = 0.1f;
        static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        internal static void Clear()
        {
            touching.Clear();
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || !go.activeInHierarchy) continue;
                List<WheelCollider> wheels = new List<WheelCollider>();
                CollectWheels(go.transform, wheels);
                if (wheels.Count > 0) Drive(body, wheels, dt);
                else
                {
                    if (body.useGravity) body.velocity = body.velocity - Vector3.up * Gravity * dt;
                    go.transform.position = go.transform.position + body.velocity * dt;
                }
            }
            Triggers();
        }

        static void CollectWheels(Transform t, List<WheelCollider> wheels)
        {
            foreach (Transform child in t.children)
            {
                WheelCollider w = child.gameObject.GetComponent<WheelCollider>();
                if (w != null && child.gameObject.activeInHierarchy) wheels.Add(w);
                CollectWheels(child, wheels);
            }
        }

        static void Drive(Rigidbody body, List<WheelCollider> wheels, float dt)
        {
            Transform t = body.transform;
            float radius = wheels[0].radius;
            float speed = Vector3.Dot(body.velocity, Flat(t.forward));
            speed += wheels.Sum(w => w.motorTorque) / (radius * body.mass) * dt;
            // Brakes take speed off toward 0, never past it.
            float brake = wheels.Sum(w => w.brakeTorque) / (radius * body.mass) * dt;
            speed = speed > 0 ? Math.Max(0, speed - brake) : Math.Min(0, speed + brake);
            speed -= speed * RollingDrag * dt;

            List<WheelCollider> steering = wheels.Where(w => w.steerAngle != 0).ToList();
            float[] zs = wheels.Select(w => t.InverseTransformPoint(w.transform.position.x, w.transform.position.y, w.transform.position.z).z).ToArray();
            float wheelbase = zs.Max() - zs.Min();
            if (steering.Count > 0 && wheelbase > 0)
            {
                double steer = steering.Average(w => w.steerAngle) * Math.PI / 180.0;
                float yaw = (float)(speed * Math.Tan(steer) / wheelbase * dt * 180.0 / Math.PI);
                t.rotation = Quaternion.Euler(0, yaw, 0) * t.rotation;
            }
            body.velocity = Flat(t.forward) * speed;
            t.position = t.position + body.velocity * dt;
            foreach (WheelCollider w in wheels) w.rpm = (float)(speed / (2 * Math.PI * w.radius) * 60);
        }

        static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0, v.z).normalized;
        }

        static void Triggers()
        {
            List<SphereCollider> spheres = new List<SphereCollider>();
            foreach (GameObject go in Engine.Objects)
                if (go.activeInHierarchy)
                    spheres.AddRange(go.components.OfType<SphereCollider>().Where(c => !c.destroyed));
            bool[] onBody = spheres.Select(c => c.Body != null).ToArray();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Count; i++)
                for (int j = i + 1; j < spheres.Count; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (!onBody[i] && !onBody[j]) continue;
                    if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    SphereCollider trigger = a.isTrigger ? a : b, other = trigger == a ? b : a;
                    // Only OnTriggerEnter is sent, once when a pair starts to overlap, whereas
                    // Unity also sends OnTriggerStay while the pair overlaps and OnTriggerExit
                    // when it separates.
                    Enter(trigger, other);
                    Enter(other, trigger);
                }
            touching = now;
        }

        /// <summary>The scripts on the collider's object, and on its body's object, get OnTriggerEnter.</summary>
        static void Enter(Collider receiver, Collider other)
        {
            if (!receiver || !other) return;
            GameObject own = receiver.gameObject;
            Rigidbody body = receiver.Body;
            foreach (Component c in own.components.ToArray())
                if (c.awoken && !c.destroyed) Engine.Send(c, "OnTriggerEnter", other);
            if (body != null && body.gameObject != own)
                foreach (Component c in body.gameObject.components.ToArray())
                    if (c.awoken && !c.destroyed) Engine.Send(c, "OnTriggerEnter", other);
        }

        /// <summary>True when the ray meets a sphere collider on a layer in the mask within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (SphereCollider s in go.components.OfType<SphereCollider>())
                {
                    Vector3 oc = origin - s.transform.position;
                    float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - s.radius * s.radius;
                    float disc = b * b - c;
                    if (disc < 0) continue;
                    float root = (float)Math.Sqrt(disc);
                    // With the origin inside the sphere the near root is negative and the far side
                    // counts as the hit: at the centre of a sphere of radius 1, b is 0, c is -1
                    // and the hit is at 1. Unity's Raycast does not detect a collider that the ray
                    // starts inside.
                    float hit = -b - root >= 0 ? -b - root : -b + root;
                    if (hit < 0 || hit > maxDistance || hit >= best) continue;
                    best = hit;
                    hitInfo = new RaycastHit { point = origin + d * hit, distance = hit, collider = s };
                }
            }
            return best < float.MaxValue;
        }
    }
}
