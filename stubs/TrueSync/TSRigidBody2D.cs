// Stand-in for Photon TrueSync's 2D rigid body: a deterministic body on the pitch plane (XY),
// moved only when Physics2DWorldManager steps the world.
using Photon.Deterministic;
using UnityEngine;

namespace Photon.TrueSync
{
    public class TSRigidBody2D : UnityEngine.MonoBehaviour
    {
        public FPVector2 position;
        public FP rotation;
        public FPVector2 velocity;
        public FP angularVelocity;
        public FP mass = 1;
        public FP drag;
        public FP angularDrag;
        public bool isKinematic;

        void Awake()
        {
            position = new FPVector2((FP)transform.position.x, (FP)transform.position.y);
        }

        public void MovePosition(FPVector2 newPosition)
        {
            position = newPosition;
            SyncTransform();
        }

        // An impulse: the velocity changes at once by force / mass.
        public void AddForce(FPVector2 force)
        {
            velocity = new FPVector2(velocity.x + force.x / mass, velocity.y + force.y / mass);
        }

        internal void SyncTransform()
        {
            Vector3 p = transform.position;
            transform.position = new Vector3((float)position.x.AsDouble(), (float)position.y.AsDouble(), p.z);
            Vector3 e = transform.eulerAngles;
            transform.eulerAngles = new Vector3(e.x, e.y, (float)rotation.AsDouble());
        }
    }
}
