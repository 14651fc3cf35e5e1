// Stand-in for Unity's physics: colliders as their world bounds, trigger and collision messages
// from overlapping bounds each fixed step, ray/sphere/box casts against those bounds, Rigidbody
// integration and CharacterController.Move. There is no solver: bodies pass through each other.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    [Serializable]
    public struct LayerMask
    {
        // Unity's built-in layers. The project's own layer names live in its settings, which are
        // not here, so each new name is given the next free user layer from 8 up, for the whole run.
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 },
            { "TransparentFX", 1 },
            { "Ignore Raycast", 2 },
            { "Water", 4 },
            { "UI", 5 }
        };
        static int nextUserLayer = 8;

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// Unlike Unity, which returns -1 for any name its project settings do not define, this
        /// stub takes an unknown name as a new layer. A misspelled name therefore still gets a
        /// working layer. -1 comes only for a null or empty name, or once layers 8 to 31 are used
        /// up.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
            {
                if (nextUserLayer > 31)
                {
                    return -1;
                }
                layer = nextUserLayer++;
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    public struct RaycastHit
    {
        Collider m_Collider;
        Vector3 m_Point;
        Vector3 m_Normal;
        float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider;
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Vector3 point
        {
            get { return m_Point; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public Rigidbody rigidbody
        {
            get { return m_Collider != null ? m_Collider.attachedRigidbody : null; }
        }

        // The body's transform when the collider belongs to a Rigidbody, as in Unity.
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return m_Collider != null ? m_Collider.transform : null;
            }
        }
    }

    /// <summary>What one side of a collision is told about the other side.</summary>
    public class Collision
    {
        readonly Collider other;
        readonly Rigidbody otherBody;

        internal Collision(Collider other, Rigidbody otherBody)
        {
            this.other = other;
            this.otherBody = otherBody;
        }

        public Collider collider
        {
            get { return other; }
        }

        public Rigidbody rigidbody
        {
            get { return otherBody; }
        }

        public Transform transform
        {
            get { return otherBody != null ? otherBody.transform : other.transform; }
        }

        public GameObject gameObject
        {
            get { return otherBody != null ? otherBody.gameObject : other.gameObject; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity = defaultGravity;

        sealed class Contact
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
        }

        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(origin, Vector3.zero, direction, maxDistance, layerMask, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, Vector3.zero, direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Cast(ray.origin, Vector3.zero, ray.direction, maxDistance, layerMask, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(ray.origin, Vector3.zero, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        /// <summary>
        /// Unity sweeps a round sphere, but this stub sweeps a cube of half-size radius against
        /// each collider's box. Near corners it reports hits that Unity's sweep would miss. The
        /// normal is always along a world axis, as it is for every cast here.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, new Vector3(radius, radius, radius), direction, maxDistance, layerMask, out hitInfo);
        }

        // The cast box is taken as the axis-aligned box around the rotated one.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(center, RotatedExtents(orientation, halfExtents), direction, maxDistance, layerMask, out hitInfo);
        }

        /// <summary>
        /// Sweeps a box of half-size grow from origin; a zero grow is a ray. Colliders the cast starts
        /// inside are not hit, as in Unity. Triggers are hit (queriesHitTriggers defaults to true).
        /// </summary>
        static bool Cast(Vector3 origin, Vector3 grow, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            float nearest = 0f;
            foreach (Collider c in Engine.LiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.go.layer)) == 0)
                {
                    continue;
                }
                Bounds box = c.WorldBounds();
                box.extents += grow;
                float distance;
                Vector3 normal;
                if (!Enter(box, origin, dir, out distance, out normal) || distance > maxDistance || (found && distance >= nearest))
                {
                    continue;
                }
                found = true;
                nearest = distance;
                Vector3 point = origin + dir * distance - Vector3.Scale(normal, grow);
                hitInfo = new RaycastHit(c, point, normal, distance);
            }
            return found;
        }

        // Where the ray enters the box, and the face it enters through; false when it starts inside or misses.
        static bool Enter(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            int nearAxis = -1;
            bool inside = true;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                float l = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
                float h = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
                if (o < l || o > h)
                {
                    inside = false;
                }
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < l || o > h)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (l - o) / d;
                float t2 = (h - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    nearAxis = axis;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (inside || nearAxis < 0 || tNear > tFar || tNear < 0f)
            {
                return false;
            }
            distance = tNear;
            float sign = (nearAxis == 0 ? dir.x : nearAxis == 1 ? dir.y : dir.z) > 0f ? -1f : 1f;
            normal = new Vector3(nearAxis == 0 ? sign : 0f, nearAxis == 1 ? sign : 0f, nearAxis == 2 ? sign : 0f);
            return true;
        }

        /// <summary>Half-size of the axis-aligned box around a box of half-size extents turned by rotation.</summary>
        internal static Vector3 RotatedExtents(Quaternion rotation, Vector3 extents)
        {
            Vector3 x = rotation * new Vector3(extents.x, 0f, 0f);
            Vector3 y = rotation * new Vector3(0f, extents.y, 0f);
            Vector3 z = rotation * new Vector3(0f, 0f, extents.z);
            return new Vector3(
                Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
                Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
                Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        // ---- the fixed step ----

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.LiveComponents<Rigidbody>())
            {
                body.Integrate(dt);
            }
            UpdateContacts();
        }

        internal static void Reset()
        {
            gravity = defaultGravity;
            contacts = new Dictionary<long, Contact>();
        }

        static bool Live(Collider c)
        {
            return !c.destroyed && c.enabled && c.go.activeInHierarchy;
        }

        /// <summary>
        /// Finds the overlapping pairs that Unity reports: one side must have a Rigidbody or be a
        /// CharacterController; a trigger on either side makes it a trigger pair, otherwise a
        /// non-kinematic Rigidbody is needed for a collision. The layer collision matrix is in the
        /// project's settings, which are not here, so every layer meets every layer.
        /// </summary>
        static void UpdateContacts()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider c in Engine.LiveComponents<Collider>())
            {
                if (c.enabled)
                {
                    colliders.Add(c);
                }
            }
            int count = colliders.Count;
            Bounds[] bounds = new Bounds[count];
            Rigidbody[] bodies = new Rigidbody[count];
            for (int i = 0; i < count; i++)
            {
                bounds[i] = colliders[i].WorldBounds();
                bodies[i] = colliders[i].attachedRigidbody;
            }

            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            List<Contact> entering = new List<Contact>();
            List<Contact> staying = new List<Contact>();
            List<Contact> leaving = new List<Contact>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    Rigidbody bodyA = bodies[i];
                    Rigidbody bodyB = bodies[j];
                    if (bodyA != null && bodyA == bodyB)
                    {
                        continue;
                    }
                    bool moverA = bodyA != null || a is CharacterController;
                    bool moverB = bodyB != null || b is CharacterController;
                    if (!moverA && !moverB)
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((bodyA != null && !bodyA.isKinematic) || (bodyB != null && !bodyB.isKinematic)))
                    {
                        continue;
                    }
                    if (!bounds[i].Intersects(bounds[j]))
                    {
                        continue;
                    }
                    long key = Key(a, b);
                    Contact contact;
                    if (contacts.TryGetValue(key, out contact) && contact.trigger == trigger)
                    {
                        staying.Add(contact);
                    }
                    else
                    {
                        contact = new Contact { a = a, b = b, trigger = trigger };
                        entering.Add(contact);
                    }
                    contact.bodyA = bodyA;
                    contact.bodyB = bodyB;
                    current[key] = contact;
                }
            }
            foreach (KeyValuePair<long, Contact> pair in contacts)
            {
                Contact now;
                if (!current.TryGetValue(pair.Key, out now) || now != pair.Value)
                {
                    leaving.Add(pair.Value);
                }
            }
            contacts = current;

            // Unity sends no exit when a collider is disabled, deactivated or destroyed while
            // touching; the pair is just dropped (and enters again if it comes back touching).
            foreach (Contact contact in leaving)
            {
                if (Live(contact.a) && Live(contact.b))
                {
                    Dispatch(contact, contact.trigger ? "OnTriggerExit" : "OnCollisionExit");
                }
            }
            foreach (Contact contact in entering)
            {
                Dispatch(contact, contact.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
            }
            foreach (Contact contact in staying)
            {
                Dispatch(contact, contact.trigger ? "OnTriggerStay" : "OnCollisionStay");
            }
        }

        static long Key(Collider a, Collider b)
        {
            long idA = (uint)a.GetInstanceID();
            long idB = (uint)b.GetInstanceID();
            return idA < idB ? (idA << 32) | idB : (idB << 32) | idA;
        }

        static void Dispatch(Contact contact, string message)
        {
            bool trigger = contact.trigger;
            Send(contact.a, contact.bodyA, message, trigger ? (object)contact.b : new Collision(contact.b, contact.bodyB));
            Send(contact.b, contact.bodyB, message, trigger ? (object)contact.a : new Collision(contact.a, contact.bodyA));
        }

        // To every script on the collider's object and on its Rigidbody's object; disabled scripts
        // get these messages too, as in Unity.
        static void Send(Collider self, Rigidbody body, string message, object arg)
        {
            if (self.destroyed)
            {
                return;
            }
            GameObject owner = self.go;
            SendToObject(owner, message, arg);
            if (body != null && !body.destroyed && body.go != owner)
            {
                SendToObject(body.go, message, arg);
            }
        }

        static void SendToObject(GameObject target, string message, object arg)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (Component c in target.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    Engine.SendMessage(c, message, arg);
                }
            }
        }
    }

    public class Collider : Component
    {
        bool isEnabled = true;
        PhysicMaterial m_Material;
        [NonSerialized]
        PhysicMaterial instancedMaterial;

        public bool isTrigger;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        /// <summary>The world-space box; empty while the collider is disabled or its object inactive.</summary>
        public Bounds bounds
        {
            get
            {
                if (!isEnabled || !go.activeInHierarchy)
                {
                    return new Bounds(Vector3.zero, Vector3.zero);
                }
                return WorldBounds();
            }
        }

        public Rigidbody attachedRigidbody
        {
            get { return go.GetComponentInParent<Rigidbody>(); }
        }

        public PhysicMaterial sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                instancedMaterial = null;
            }
        }

        // Reading it gives this collider its own copy named "<name> (Instance)", as Unity does.
        public PhysicMaterial material
        {
            get
            {
                if (instancedMaterial == null)
                {
                    instancedMaterial = new PhysicMaterial((m_Material != null ? m_Material.name : "Default") + " (Instance)");
                    m_Material = instancedMaterial;
                }
                return instancedMaterial;
            }
            set
            {
                m_Material = value;
                instancedMaterial = value;
            }
        }

        /// <summary>The shape's centre in local space and the half-size of its world axis-aligned box when turned by rotation.</summary>
        internal virtual void Shape(Vector3 lossyScale, Quaternion rotation, out Vector3 localCenter, out Vector3 extents)
        {
            localCenter = Vector3.zero;
            extents = Vector3.zero;
        }

        internal Bounds WorldBounds()
        {
            Transform t = go.transform;
            Vector3 localCenter;
            Vector3 extents;
            Shape(t.lossyScale, t.rotation, out localCenter, out extents);
            return new Bounds(t.TransformPoint(localCenter), extents * 2f);
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        // A capsule along axis: the radius scales with the larger of the other two scales; its box is
        // the turned axis segment plus the radius on every axis.
        internal static Vector3 CapsuleExtents(Vector3 scale, Quaternion rotation, float radius, float height, int axis)
        {
            scale = Abs(scale);
            float along = axis == 0 ? scale.x : axis == 1 ? scale.y : scale.z;
            float across = axis == 0 ? Math.Max(scale.y, scale.z) : axis == 1 ? Math.Max(scale.x, scale.z) : Math.Max(scale.x, scale.y);
            float r = radius * across;
            float half = Math.Max(height * along * 0.5f, r) - r;
            Vector3 segment = rotation * new Vector3(axis == 0 ? half : 0f, axis == 1 ? half : 0f, axis == 2 ? half : 0f);
            return Abs(segment) + new Vector3(r, r, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Shape(Vector3 lossyScale, Quaternion rotation, out Vector3 localCenter, out Vector3 extents)
        {
            localCenter = center;
            extents = Physics.RotatedExtents(rotation, Abs(Vector3.Scale(size, lossyScale)) * 0.5f);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        // A sphere's box does not turn.
        internal override void Shape(Vector3 lossyScale, Quaternion rotation, out Vector3 localCenter, out Vector3 extents)
        {
            Vector3 scale = Abs(lossyScale);
            float r = radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            localCenter = center;
            extents = new Vector3(r, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        // 0, 1, 2: the capsule runs along local X, Y or Z.
        public int direction = 1;

        internal override void Shape(Vector3 lossyScale, Quaternion rotation, out Vector3 localCenter, out Vector3 extents)
        {
            localCenter = center;
            extents = CapsuleExtents(lossyScale, rotation, radius, height, direction);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        [NonSerialized]
        bool grounded;

        public bool isGrounded
        {
            get { return grounded; }
        }

        internal override void Shape(Vector3 lossyScale, Quaternion rotation, out Vector3 localCenter, out Vector3 extents)
        {
            localCenter = center;
            extents = CapsuleExtents(lossyScale, rotation, radius, height, 1);
        }

        /// <summary>
        /// Moves by motion. Only falling is resolved: a downward move that ends with the bottom at or
        /// below the top of a solid collider under it (a top below the capsule's centre) lands on
        /// that top and is grounded. Sideways moves pass through walls.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !go.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            Transform t = go.transform;
            float centerBefore = WorldBounds().center.y;
            t.position += motion;
            grounded = false;
            if (motion.y >= 0f)
            {
                return CollisionFlags.None;
            }
            Bounds mine = WorldBounds();
            float bottom = mine.min.y;
            bool found = false;
            float floor = 0f;
            foreach (Collider other in Engine.LiveComponents<Collider>())
            {
                if (!other.enabled || other.isTrigger || other.go.transform.IsChildOf(t))
                {
                    continue;
                }
                Bounds box = other.WorldBounds();
                float top = box.max.y;
                if (top < bottom || top > centerBefore || (found && top <= floor))
                {
                    continue;
                }
                if (box.min.x >= mine.max.x || box.max.x <= mine.min.x || box.min.z >= mine.max.z || box.max.z <= mine.min.z)
                {
                    continue;
                }
                found = true;
                floor = top;
            }
            if (!found)
            {
                return CollisionFlags.None;
            }
            t.position += new Vector3(0f, floor - bottom, 0f);
            grounded = true;
            return CollisionFlags.Below;
        }
    }

    public class Rigidbody : Component
    {
        // Unity's default cap on spin, in radians per second.
        const float MaxAngularVelocity = 7f;

        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        [NonSerialized]
        Vector3 linearVelocity;
        [NonSerialized]
        Vector3 angularVelocity;
        // Forces wait for the next step as in Unity: accelerations are applied over the step,
        // velocity changes at once. Torques are kept in local space.
        [NonSerialized]
        Vector3 pendingAcceleration, pendingVelocityChange, pendingAngularAcceleration, pendingAngularChange;

        public Vector3 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = value; }
        }

        // Bodies never sleep here.
        public void WakeUp()
        {
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAcceleration += force / mass;
                    break;
                case ForceMode.Acceleration:
                    pendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    pendingVelocityChange += force / mass;
                    break;
                case ForceMode.VelocityChange:
                    pendingVelocityChange += force;
                    break;
            }
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddRelativeTorque(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 inertia = Inertia();
            Vector3 perInertia = new Vector3(torque.x / inertia.x, torque.y / inertia.y, torque.z / inertia.z);
            switch (mode)
            {
                case ForceMode.Force:
                    pendingAngularAcceleration += perInertia;
                    break;
                case ForceMode.Acceleration:
                    pendingAngularAcceleration += torque;
                    break;
                case ForceMode.Impulse:
                    pendingAngularChange += perInertia;
                    break;
                case ForceMode.VelocityChange:
                    pendingAngularChange += torque;
                    break;
            }
        }

        // Inertia of a solid box the size of the body's colliders (a unit cube without any).
        Vector3 Inertia()
        {
            Bounds box = new Bounds();
            bool any = false;
            foreach (Collider c in go.GetComponentsInChildren<Collider>())
            {
                if (c.attachedRigidbody != this)
                {
                    continue;
                }
                if (any)
                {
                    box.Encapsulate(c.WorldBounds());
                }
                else
                {
                    box = c.WorldBounds();
                    any = true;
                }
            }
            Vector3 size = any ? box.size : Vector3.one;
            // Unity derives the inertia tensor and its rotation from the colliders' real shapes.
            // Here it is always the diagonal of a solid box the size of the world axis-aligned
            // bounds. For example, a sphere of radius r gives a cube of side 2r and (2/3)·m·r²
            // about each axis, not a solid sphere's (2/5)·m·r². The same torque therefore spins
            // such a body more slowly than in Unity.
            Vector3 inertia = new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) * (mass / 12f);
            return Vector3.Max(inertia, new Vector3(1e-4f, 1e-4f, 1e-4f));
        }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = pendingAngularChange = Vector3.zero;
                return;
            }
            Transform t = go.transform;
            Vector3 acceleration = pendingAcceleration + (useGravity ? Physics.gravity : Vector3.zero);
            linearVelocity += acceleration * dt + pendingVelocityChange;
            angularVelocity += t.TransformDirection(pendingAngularAcceleration * dt + pendingAngularChange);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, MaxAngularVelocity);
            pendingAcceleration = pendingVelocityChange = pendingAngularAcceleration = pendingAngularChange = Vector3.zero;

            t.position += linearVelocity * dt;
            // No drag is applied. Unity's default angular drag of 0.05 slows a spin every step,
            // while here angular velocity keeps its speed until a torque or the cap changes it.
            // Linear motion matches Unity's default linear drag of 0.
            float spin = angularVelocity.magnitude;
            if (spin > 0f)
            {
                t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, angularVelocity / spin) * t.rotation;
            }
        }
    }
}
