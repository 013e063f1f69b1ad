// Stand-in for Photon TrueSync's 2D physics world: bodies keep their velocity, slowed by drag,
// until they stop; circles bounce off one another and off static boxes; trigger colliders send
// OnSyncedTriggerEnter/OnSyncedTriggerExit. All in fixed point, stepped only by the game.
using System.Collections.Generic;
using Photon.Deterministic;
using UnityEngine;

namespace Photon.TrueSync
{
    public class Physics2DWorldManager
    {
        static Physics2DWorldManager _instance;
        public static Physics2DWorldManager instance
        {
            get { return _instance ?? (_instance = new Physics2DWorldManager()); }
        }

        static readonly FP StopSpeed = (FP)0.05f;

        readonly List<TSCollider2D> colliders = new List<TSCollider2D>();
        List<KeyValuePair<TSCollider2D, TSCollider2D>> touching = new List<KeyValuePair<TSCollider2D, TSCollider2D>>();

        public IEnumerable<TSRigidBody2D> Bodies
        {
            get
            {
                List<TSRigidBody2D> bodies = new List<TSRigidBody2D>();
                foreach (TSCollider2D c in colliders)
                {
                    TSRigidBody2D body = c.Body;
                    if (body != null && !bodies.Contains(body))
                    {
                        bodies.Add(body);
                    }
                }
                return bodies;
            }
        }

        public void Init()
        {
            colliders.Clear();
            touching.Clear();
            foreach (TSCollider2D c in Object.FindObjectsOfType<TSCollider2D>())
            {
                if (c.enabled)
                {
                    AddBody(c);
                }
            }
        }

        public void AddBody(TSCollider2D collider)
        {
            if (!colliders.Contains(collider))
            {
                colliders.Add(collider);
            }
        }

        // A collider without a rigid body has a static body of its own, so a null body is no
        // collider's and removes nothing.
        public void RemoveBody(TSRigidBody2D body)
        {
            colliders.RemoveAll(c => c == null || body != null && c.Body == body);
        }

        internal void RemoveCollider(TSCollider2D collider)
        {
            colliders.Remove(collider);
        }

        public void Step(FP deltaTime)
        {
            colliders.RemoveAll(c => c == null);
            foreach (TSRigidBody2D body in Bodies)
            {
                if (!body.isKinematic)
                {
                    Integrate(body, deltaTime);
                }
            }

            List<KeyValuePair<TSCollider2D, TSCollider2D>> now = new List<KeyValuePair<TSCollider2D, TSCollider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    TSCollider2D a = colliders[i], b = colliders[j];
                    if (InverseMass(a) == 0 && InverseMass(b) == 0)
                    {
                        continue;
                    }
                    FPVector2 normal;
                    FP depth;
                    if (!Overlap(a, b, out normal, out depth))
                    {
                        continue;
                    }
                    KeyValuePair<TSCollider2D, TSCollider2D> pair = new KeyValuePair<TSCollider2D, TSCollider2D>(a, b);
                    now.Add(pair);
                    bool isNew = !touching.Contains(pair);
                    // Only OnSyncedTriggerEnter, OnSyncedCollisionEnter and OnSyncedTriggerExit
                    // are sent here; TrueSync also sends OnSyncedCollisionStay,
                    // OnSyncedTriggerStay and OnSyncedCollisionExit, and none of those ever reach
                    // a game object in this stub.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (isNew) Send(pair, "OnSyncedTriggerEnter");
                    }
                    else
                    {
                        Resolve(a, b, normal, depth);
                        if (isNew) Send(pair, "OnSyncedCollisionEnter");
                    }
                }
            }
            foreach (KeyValuePair<TSCollider2D, TSCollider2D> pair in touching)
            {
                if (!now.Contains(pair) && pair.Key != null && pair.Value != null && (pair.Key.isTrigger || pair.Value.isTrigger))
                {
                    Send(pair, "OnSyncedTriggerExit");
                }
            }
            touching = now;

            foreach (TSRigidBody2D body in Bodies)
            {
                body.SyncTransform();
            }
        }

        /// <summary>
        /// Velocity changes only through drag, the stop threshold and bounces; no gravity is ever
        /// added, whereas TrueSync's 2D world applies the gravity set in its config to dynamic
        /// bodies.
        /// </summary>
        static void Integrate(TSRigidBody2D body, FP dt)
        {
            body.position = new FPVector2(body.position.x + body.velocity.x * dt, body.position.y + body.velocity.y * dt);
            body.rotation = body.rotation + body.angularVelocity * dt;
            body.velocity = body.velocity * Damping(body.drag, dt);
            body.angularVelocity = body.angularVelocity * Damping(body.angularDrag, dt);
            if (Dot(body.velocity, body.velocity) < StopSpeed * StopSpeed)
            {
                body.velocity = new FPVector2(0, 0);
            }
        }

        static FP Damping(FP drag, FP dt)
        {
            FP factor = FP.One - drag * dt;
            return factor < 0 ? 0 : factor;
        }

        static FP InverseMass(TSCollider2D c)
        {
            TSRigidBody2D body = c.Body;
            return body == null || body.isKinematic || body.mass <= 0 ? 0 : FP.One / body.mass;
        }

        /// <summary>
        /// Only circle–circle and circle–box pairs can overlap; box–box and every other shape pair
        /// give no contact. TrueSync's Farseer-based world also collides boxes and polygons with
        /// one another.
        /// </summary>
        static bool Overlap(TSCollider2D a, TSCollider2D b, out FPVector2 normal, out FP depth)
        {
            normal = new FPVector2(0, 0);
            depth = 0;
            TSCircleCollider2D ca = a as TSCircleCollider2D, cb = b as TSCircleCollider2D;
            if (ca != null && cb != null)
            {
                FPVector2 d = Sub(cb.WorldCenter, ca.WorldCenter);
                FP r = ca.radius + cb.radius;
                FP dist2 = Dot(d, d);
                if (dist2 >= r * r)
                {
                    return false;
                }
                FP dist = Sqrt(dist2);
                normal = dist > 0 ? new FPVector2(d.x / dist, d.y / dist) : new FPVector2(1, 0);
                depth = r - dist;
                return true;
            }
            if (ca != null && b is TSBoxCollider2D)
            {
                return CircleBox(ca, (TSBoxCollider2D)b, out normal, out depth);
            }
            if (cb != null && a is TSBoxCollider2D)
            {
                bool hit = CircleBox(cb, (TSBoxCollider2D)a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            return false;
        }

        // Normal points from the circle into the box.
        static bool CircleBox(TSCircleCollider2D circle, TSBoxCollider2D box, out FPVector2 normal, out FP depth)
        {
            FPVector2 p = circle.WorldCenter, c = box.WorldCenter;
            FP hx = box.size.x / 2, hy = box.size.y / 2;
            FP qx = Clamp(p.x, c.x - hx, c.x + hx), qy = Clamp(p.y, c.y - hy, c.y + hy);
            FPVector2 d = new FPVector2(qx - p.x, qy - p.y);
            FP dist2 = Dot(d, d);
            normal = new FPVector2(0, 0);
            depth = 0;
            if (dist2 >= circle.radius * circle.radius)
            {
                return false;
            }
            if (dist2 > 0)
            {
                FP dist = Sqrt(dist2);
                normal = new FPVector2(d.x / dist, d.y / dist);
                depth = circle.radius - dist;
                return true;
            }
            // The centre is inside the box: leave through the nearest side.
            FP left = p.x - (c.x - hx), right = c.x + hx - p.x, down = p.y - (c.y - hy), up = c.y + hy - p.y;
            FP least = Min(Min(left, right), Min(down, up));
            normal = least == left ? new FPVector2(1, 0) : least == right ? new FPVector2(-1, 0) : least == down ? new FPVector2(0, 1) : new FPVector2(0, -1);
            depth = least + circle.radius;
            return true;
        }

        // Pushes the two apart along the normal (from a to b) and bounces their velocities.
        static void Resolve(TSCollider2D a, TSCollider2D b, FPVector2 n, FP depth)
        {
            FP wa = InverseMass(a), wb = InverseMass(b), w = wa + wb;
            TSRigidBody2D ba = a.Body, bb = b.Body;
            if (wa > 0)
            {
                ba.position = Sub(ba.position, n * (depth * wa / w));
            }
            if (wb > 0)
            {
                bb.position = Add(bb.position, n * (depth * wb / w));
            }
            FPVector2 va = wa > 0 ? ba.velocity : new FPVector2(0, 0);
            FPVector2 vb = wb > 0 ? bb.velocity : new FPVector2(0, 0);
            FP vn = Dot(Sub(vb, va), n);
            if (vn >= 0)
            {
                return;
            }
            // The factor 2 makes every bounce fully elastic and frictionless; TrueSync instead
            // takes restitution and friction from the colliders' materials.
            FP j = -2 * vn / w;
            if (wa > 0)
            {
                ba.velocity = Sub(ba.velocity, n * (j * wa));
            }
            if (wb > 0)
            {
                bb.velocity = Add(bb.velocity, n * (j * wb));
            }
        }

        static void Send(KeyValuePair<TSCollider2D, TSCollider2D> pair, string message)
        {
            pair.Key.gameObject.SendMessage(message, new TSCollision2D(pair.Value), SendMessageOptions.DontRequireReceiver);
            pair.Value.gameObject.SendMessage(message, new TSCollision2D(pair.Key), SendMessageOptions.DontRequireReceiver);
        }

        static FPVector2 Add(FPVector2 a, FPVector2 b) { return new FPVector2(a.x + b.x, a.y + b.y); }
        static FPVector2 Sub(FPVector2 a, FPVector2 b) { return new FPVector2(a.x - b.x, a.y - b.y); }
        static FP Dot(FPVector2 a, FPVector2 b) { return a.x * b.x + a.y * b.y; }
        static FP Min(FP a, FP b) { return a < b ? a : b; }
        static FP Clamp(FP v, FP min, FP max) { return v < min ? min : v > max ? max : v; }

        // Integer square root of the raw value, so every machine gets the same bits.
        static FP Sqrt(FP value)
        {
            ulong n = (ulong)value.RawValue << FP.FRACTIONAL_BITS;
            ulong x = n, y = (x + 1) / 2;
            while (y < x)
            {
                x = y;
                y = (x + n / x) / 2;
            }
            return FP.FromRaw((long)x);
        }
    }
}
