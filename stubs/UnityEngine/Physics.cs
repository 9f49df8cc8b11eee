// Stand-in for the Unity engine: plain rigid-body physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Boxes are world axis-aligned bounds of the rotated boxes; bodies do not rotate except for
    // yaw steering by their wheels. A Rigidbody below another one in the hierarchy is carried by
    // its transform and forms one compound with its top-most Rigidbody ancestor.
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Gap under which boxes count as touching, so resting contact lasts.
        const float ContactTolerance = 0.02f;
        // Longest move of a body in one sub-step.
        const float MaxMove = 0.5f;
        const float MinMove = 0.05f;
        const int MaxSubSteps = 200;
        // Share of the slide along a touched surface removed per second.
        const float SlideFriction = 3f;
        // Share of the sideways slide removed per second per unit of sidewaysFriction.stiffness.
        const float SideGrip = 5f;
        const float DefaultWheelBase = 2f;
        const float Deg2Rad = (float)(Math.PI / 180.0);

        class Body
        {
            public Rigidbody rb;
            public bool dynamic;
            public float mass;
            public float invMass;
            public Vector3 start;
            public Vector3 pos;
            public Vector3 v0;
            public readonly List<WheelCollider> wheels = new List<WheelCollider>();
            public readonly List<Vector3> wheelStart = new List<Vector3>();
        }

        class Shape
        {
            public BoxCollider box;
            public Body body;
            public Vector3 min0;
            public Vector3 max0;

            public Vector3 Offset { get { return body != null && body.dynamic ? body.pos - body.start : Vector3.zero; } }
        }

        class Contact
        {
            public Collider a;
            public Collider b;
            public Vector3 point;
            public Vector3 normal;   // from b toward a
            public Vector3 velA;
            public Vector3 velB;
            public float impulse;    // magnitude, along normal
        }

        static int nextId;
        static Dictionary<long, Contact> touching = new Dictionary<long, Contact>();
        static Dictionary<long, Contact> overlapping = new Dictionary<long, Contact>();

        // Mass moved by an impulse on this body: its compound's when it is a root.
        internal static float MassOf(Rigidbody rb)
        {
            float m = 0f;
            if (RootOf(rb) == rb)
            {
                foreach (var child in rb.GetComponentsInChildren<Rigidbody>())
                    if (RootOf(child) == rb)
                        m += child.mass;
            }
            else
            {
                m = rb.mass;
            }
            return Math.Max(m, 1e-4f);
        }

        /// <summary>
        /// Nested Rigidbodies are merged into their top-most ancestor's body here; Unity simulates
        /// every Rigidbody on its own, even when one is a child of another.
        /// </summary>
        static Rigidbody RootOf(Rigidbody rb)
        {
            Rigidbody root = rb;
            for (Transform t = rb.transform.parent; t != null; t = t.parent)
            {
                var up = t.GetComponent<Rigidbody>();
                if (up != null)
                    root = up;
            }
            return root;
        }

        public static void Simulate(float step)
        {
            if (step <= 0f)
                return;

            // 1. Bodies: compounds, forces, gravity.
            var rigidbodies = Object.FindObjectsOfType<Rigidbody>();
            var byRb = new Dictionary<Rigidbody, Body>();
            var bodies = new List<Body>();
            foreach (var rb in rigidbodies)
            {
                var root = RootOf(rb);
                Body body;
                if (!byRb.TryGetValue(root, out body))
                {
                    body = new Body { rb = root, dynamic = !root.isKinematic };
                    byRb[root] = body;
                    bodies.Add(body);
                }
                byRb[rb] = body;
                body.mass += rb.mass;
            }
            foreach (var body in bodies)
                body.invMass = body.dynamic ? 1f / Math.Max(body.mass, 1e-4f) : 0f;

            foreach (var rb in rigidbodies)
            {
                var body = byRb[rb];
                if (body.rb == rb && body.dynamic)
                {
                    Vector3 v = rb.vel + (rb.pendingForce * body.invMass + rb.pendingAcceleration) * step;
                    if (rb.useGravity)
                        v += gravity * step;
                    if (rb.drag > 0f)
                        v *= Math.Max(0f, 1f - rb.drag * step);
                    rb.vel = v;
                }
                rb.pendingForce = Vector3.zero;
                rb.pendingAcceleration = Vector3.zero;
            }

            // 2. Wheels drive and steer their body (grounded as found in the last step).
            foreach (var wheel in Object.FindObjectsOfType<WheelCollider>())
            {
                var rb = wheel.enabled ? wheel.attachedRigidbody : null;
                Body body;
                if (rb != null && byRb.TryGetValue(rb, out body) && body.dynamic)
                    body.wheels.Add(wheel);
                else
                    wheel.grounded = false;
            }
            foreach (var body in bodies)
            {
                if (body.wheels.Count > 0)
                    Drive(body, step);
                body.start = body.pos = body.rb.transform.position;
                foreach (var wheel in body.wheels)
                    body.wheelStart.Add(wheel.transform.position);
            }

            // Colliders taking part this step.
            var shapes = new List<Shape>();
            var live = new HashSet<Collider>();
            float thinnest = MaxMove * 2f;
            // Only enabled BoxColliders collide in this stub; Unity's sphere, capsule, mesh and
            // other colliders take part too, but this step skips them.
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled)
                    continue;
                if (box.physicsId == 0)
                    box.physicsId = ++nextId;
                var rb = box.attachedRigidbody;
                Body body = null;
                if (rb != null)
                    byRb.TryGetValue(rb, out body);
                var shape = new Shape { box = box, body = body };
                Bounds(box, out shape.min0, out shape.max0);
                Vector3 d = shape.max0 - shape.min0;
                thinnest = Math.Min(thinnest, Math.Max(Math.Min(d.x, Math.Min(d.y, d.z)), 0f));
                shapes.Add(shape);
                live.Add(box);
            }

            // 3 and 4. Sub-steps short enough that nothing passes through a box.
            float maxMove = 0f;
            foreach (var body in bodies)
                if (body.dynamic)
                    maxMove = Math.Max(maxMove, body.rb.vel.magnitude * step);
            float limit = Math.Max(MinMove, Math.Min(MaxMove, thinnest * 0.5f));
            int subSteps = Math.Max(1, Math.Min(MaxSubSteps, (int)Math.Ceiling(maxMove / limit)));
            float h = step / subSteps;

            var nowTouching = new Dictionary<long, Contact>();
            var nowOverlapping = new Dictionary<long, Contact>();
            for (int s = 0; s < subSteps; s++)
            {
                foreach (var body in bodies)
                {
                    if (!body.dynamic)
                        continue;
                    body.v0 = body.rb.vel;
                    body.pos += body.rb.vel * h;
                    if (body.wheels.Count > 0)
                        Support(body, shapes);
                }
                for (int i = 0; i < shapes.Count; i++)
                    for (int j = i + 1; j < shapes.Count; j++)
                        Check(shapes[i], shapes[j], h, nowTouching, nowOverlapping);
            }

            foreach (var body in bodies)
                if (body.dynamic)
                    body.rb.transform.position = body.pos;
            foreach (var rb in rigidbodies)
                if (byRb[rb].rb != rb)
                    rb.vel = byRb[rb].rb.vel;

            Dispatch(nowTouching, nowOverlapping, live);
        }

        // World axis-aligned bounds of the box's eight corners.
        static void Bounds(BoxCollider box, out Vector3 min, out Vector3 max)
        {
            Transform t = box.transform;
            Vector3 c = box.center;
            Vector3 e = box.size * 0.5f;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(new Vector3(
                    c.x + ((i & 1) != 0 ? e.x : -e.x),
                    c.y + ((i & 2) != 0 ? e.y : -e.y),
                    c.z + ((i & 4) != 0 ? e.z : -e.z)));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        /// <summary>
        /// A simple car model that reads no suspension spring and no forward friction curve: each
        /// grounded wheel pushes with motorTorque divided by its radius along its steered
        /// direction, brakes by brakeTorque over radius, and grips sideways only through
        /// sidewaysFriction.stiffness, where Unity's WheelCollider models suspension and both
        /// friction curves.
        /// </summary>
        static void Drive(Body body, float step)
        {
            Transform t = body.rb.transform;
            Quaternion rot = t.rotation;
            Vector3 fwd = rot * Vector3.forward;
            Vector3 right = rot * Vector3.right;
            Vector3 force = Vector3.zero;
            float brake = 0f, stiffness = 0f, steer = 0f;
            float front = float.MinValue, back = float.MaxValue;
            int grounded = 0;
            foreach (var wheel in body.wheels)
            {
                float along = Vector3.Dot(wheel.transform.position - t.position, fwd);
                front = Math.Max(front, along);
                back = Math.Min(back, along);
                if (!wheel.grounded)
                    continue;
                grounded++;
                float r = Math.Max(wheel.radius, 0.01f);
                force += rot * (Quaternion.Euler(0f, wheel.steerAngle, 0f) * Vector3.forward) * (wheel.motorTorque / r);
                brake += Math.Abs(wheel.brakeTorque) / r;
                stiffness += wheel.sidewaysFriction.stiffness;
                if (Math.Abs(wheel.steerAngle) > Math.Abs(steer))
                    steer = wheel.steerAngle;
            }
            if (grounded == 0)
                return;

            Vector3 v = body.rb.vel + force * (body.invMass * step);
            float forward = Vector3.Dot(v, fwd);
            if (brake > 0f)
            {
                float dv = brake * body.invMass * step;
                float slowed = forward > 0f ? Math.Max(0f, forward - dv) : Math.Min(0f, forward + dv);
                v += fwd * (slowed - forward);
                forward = slowed;
            }
            float side = Vector3.Dot(v, right);
            v -= right * (side * Math.Min(1f, stiffness / grounded * SideGrip * step));

            float wheelBase = front - back > 0.01f ? front - back : DefaultWheelBase;
            float yaw = forward * (float)Math.Tan(steer * Deg2Rad) / wheelBase * step / Deg2Rad;
            if (yaw != 0f)
            {
                Quaternion turn = Quaternion.Euler(0f, yaw, 0f);
                t.rotation = turn * rot;
                v = turn * v;
            }
            body.rb.vel = v;
        }

        // Holds the body up on its wheels: no sinking below the ground under any wheel.
        static void Support(Body body, List<Shape> shapes)
        {
            // Wheels find ground only on the tops of boxes straight below the wheel's centre and
            // are lifted onto them without any spring; Unity's WheelCollider casts along its
            // suspension travel against any collider.
            Vector3 offset = body.pos - body.start;
            float lift = float.MinValue;
            for (int k = 0; k < body.wheels.Count; k++)
            {
                var wheel = body.wheels[k];
                Vector3 p = body.wheelStart[k] + offset;
                float bottom = p.y - wheel.radius;
                float top = float.MinValue;
                foreach (var shape in shapes)
                {
                    if (shape.box.isTrigger || (shape.body == body))
                        continue;
                    Vector3 o = shape.Offset;
                    Vector3 min = shape.min0 + o, max = shape.max0 + o;
                    if (p.x < min.x || p.x > max.x || p.z < min.z || p.z > max.z)
                        continue;
                    if (max.y > p.y || max.y < bottom - ContactTolerance)
                        continue;
                    top = Math.Max(top, max.y);
                }
                wheel.grounded = top > float.MinValue;
                if (wheel.grounded)
                    lift = Math.Max(lift, top - bottom);
            }
            if (lift == float.MinValue)
                return;
            if (lift > 0f)
                body.pos.y += lift;
            Vector3 v = body.rb.vel;
            if (v.y < 0f)
            {
                v.y = 0f;
                body.rb.vel = v;
            }
        }

        static void Check(Shape a, Shape b, float h, Dictionary<long, Contact> nowTouching, Dictionary<long, Contact> nowOverlapping)
        {
            if (a.body == b.body)
                return;   // same compound, or neither has a body
            Vector3 oa = a.Offset, ob = b.Offset;
            Vector3 minA = a.min0 + oa, maxA = a.max0 + oa, minB = b.min0 + ob, maxB = b.max0 + ob;
            float ox = Math.Min(maxA.x, maxB.x) - Math.Max(minA.x, minB.x);
            float oy = Math.Min(maxA.y, maxB.y) - Math.Max(minA.y, minB.y);
            float oz = Math.Min(maxA.z, maxB.z) - Math.Max(minA.z, minB.z);
            long key = Key(a.box, b.box);

            // Trigger overlaps count even when neither side has a Rigidbody, while Unity sends
            // trigger messages only when at least one side has one.
            if (a.box.isTrigger || b.box.isTrigger)
            {
                if (ox > 0f && oy > 0f && oz > 0f && !nowOverlapping.ContainsKey(key))
                    nowOverlapping[key] = new Contact { a = a.box, b = b.box };
                return;
            }
            bool dynA = a.body != null && a.body.dynamic, dynB = b.body != null && b.body.dynamic;
            if (!dynA && !dynB)
                return;
            if (ox <= -ContactTolerance || oy <= -ContactTolerance || oz <= -ContactTolerance)
                return;

            // Axis of least penetration; the normal points from b toward a.
            int axis = 0;
            float depth = ox;
            if (oy < depth) { axis = 1; depth = oy; }
            if (oz < depth) { axis = 2; depth = oz; }
            float side = Get(minA + maxA, axis) >= Get(minB + maxB, axis) ? 1f : -1f;
            Vector3 n = Axis(axis, side);

            // Middle of the overlap, which lies between the two touching faces.
            Vector3 point = new Vector3(
                (Math.Max(minA.x, minB.x) + Math.Min(maxA.x, maxB.x)) * 0.5f,
                (Math.Max(minA.y, minB.y) + Math.Min(maxA.y, maxB.y)) * 0.5f,
                (Math.Max(minA.z, minB.z) + Math.Min(maxA.z, maxB.z)) * 0.5f);

            Vector3 va0 = dynA ? a.body.v0 : (a.body != null ? a.body.rb.vel : Vector3.zero);
            Vector3 vb0 = dynB ? b.body.v0 : (b.body != null ? b.body.rb.vel : Vector3.zero);
            float ia = dynA ? a.body.invMass : 0f, ib = dynB ? b.body.invMass : 0f;
            float approach = Vector3.Dot(va0 - vb0, n);
            float impulse = approach < 0f ? -approach / (ia + ib) : 0f;

            Resolve(dynA ? a.body : null, dynB ? b.body : null, n, depth, h);

            Contact c;
            if (!nowTouching.TryGetValue(key, out c) || impulse > c.impulse)
                nowTouching[key] = new Contact { a = a.box, b = b.box, point = point, normal = n, velA = va0, velB = vb0, impulse = impulse };
        }

        // Pushes the bodies apart, stops their speed into each other and slows the slide.
        static void Resolve(Body a, Body b, Vector3 n, float depth, float h)
        {
            // Collisions here never bounce and use one fixed slide friction, reading no physic
            // material; Unity applies each material's bounciness and friction.
            float ia = a != null ? a.invMass : 0f, ib = b != null ? b.invMass : 0f;
            float sum = ia + ib;
            if (sum <= 0f)
                return;
            if (depth > 0f)
            {
                if (a != null) a.pos += n * (depth * ia / sum);
                if (b != null) b.pos -= n * (depth * ib / sum);
            }
            Vector3 va = a != null ? a.rb.vel : Vector3.zero, vb = b != null ? b.rb.vel : Vector3.zero;
            float vn = Vector3.Dot(va - vb, n);
            if (vn < 0f)
            {
                float j = -vn / sum;
                va += n * (j * ia);
                vb -= n * (j * ib);
            }
            Vector3 rel = va - vb;
            Vector3 slide = rel - n * Vector3.Dot(rel, n);
            Vector3 jt = slide * (Math.Min(1f, SlideFriction * h) / sum);
            va -= jt * ia;
            vb += jt * ib;
            if (a != null) a.rb.vel = va;
            if (b != null) b.rb.vel = vb;
        }

        static void Dispatch(Dictionary<long, Contact> nowTouching, Dictionary<long, Contact> nowOverlapping, HashSet<Collider> live)
        {
            var events = new List<Action>();
            foreach (var kv in nowOverlapping)
            {
                if (!overlapping.ContainsKey(kv.Key))
                {
                    var c = kv.Value;
                    events.Add(() => SendTrigger("OnTriggerEnter", c));
                }
            }
            foreach (var kv in overlapping)
            {
                var c = kv.Value;
                if (!nowOverlapping.ContainsKey(kv.Key) && live.Contains(c.a) && live.Contains(c.b))
                    events.Add(() => SendTrigger("OnTriggerExit", c));
            }
            foreach (var kv in nowTouching)
            {
                var c = kv.Value;
                string name = touching.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter";
                events.Add(() => SendCollision(name, c));
            }
            foreach (var kv in touching)
            {
                var c = kv.Value;
                if (!nowTouching.ContainsKey(kv.Key) && live.Contains(c.a) && live.Contains(c.b))
                {
                    c.impulse = 0f;
                    events.Add(() => SendCollision("OnCollisionExit", c));
                }
            }
            overlapping = nowOverlapping;
            touching = nowTouching;
            foreach (var e in events)
                e();
        }

        static void SendTrigger(string message, Contact c)
        {
            SendToSide(c.a, message, c.b);
            SendToSide(c.b, message, c.a);
        }

        static void SendCollision(string message, Contact c)
        {
            SendToSide(c.a, message, Describe(c.b, c.point, c.normal * c.impulse, c.velB - c.velA));
            SendToSide(c.b, message, Describe(c.a, c.point, c.normal * -c.impulse, c.velA - c.velB));
        }

        /// <summary>
        /// The collision carries a single contact with only its point set; Unity fills each
        /// contact's normal and colliders as well.
        /// </summary>
        static Collision Describe(Collider other, Vector3 point, Vector3 impulse, Vector3 relative)
        {
            var rb = other.attachedRigidbody;
            return new Collision
            {
                gameObject = rb != null ? rb.gameObject : other.gameObject,
                impulse = impulse,
                relativeVelocity = relative,
                contacts = new[] { new ContactPoint { point = point } },
            };
        }

        // Sends to the collider's object and, if different, to its Rigidbody's object.
        static void SendToSide(Collider self, string message, object value)
        {
            if (self == null)
                return;
            GameObject go = self.gameObject;
            var rb = self.attachedRigidbody;
            Send(go, message, value);
            if (rb != null && rb.gameObject != go)
                Send(rb.gameObject, message, value);
        }

        static void Send(GameObject go, string message, object value)
        {
            try
            {
                go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e)
            {
                Debug.LogError((e.InnerException ?? e).ToString());
            }
        }

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.physicsId, b.physicsId), y = Math.Max(a.physicsId, b.physicsId);
            return ((long)x << 32) | (uint)y;
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static Vector3 Axis(int axis, float value)
        {
            return new Vector3(axis == 0 ? value : 0f, axis == 1 ? value : 0f, axis == 2 ? value : 0f);
        }
    }
}
