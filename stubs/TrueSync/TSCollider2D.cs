// Stand-in for Photon TrueSync's 2D colliders: circles (caps, ball, spell zones) and axis-aligned
// boxes (the pitch's walls and goals). A collider joins the world while it is enabled.
using Photon.Deterministic;
using UnityEngine;

namespace Photon.TrueSync
{
    public abstract class TSCollider2D : UnityEngine.MonoBehaviour
    {
        public bool isTrigger;
        public FPVector2 center;

        public TSRigidBody2D Body
        {
            get { return GetComponent<TSRigidBody2D>(); }
        }

        internal FPVector2 WorldCenter
        {
            get
            {
                TSRigidBody2D body = Body;
                FPVector2 p = body != null ? body.position : new FPVector2((FP)transform.position.x, (FP)transform.position.y);
                return new FPVector2(p.x + center.x, p.y + center.y);
            }
        }

        void OnEnable()
        {
            Physics2DWorldManager.instance.AddBody(this);
        }

        void OnDisable()
        {
            Physics2DWorldManager.instance.RemoveCollider(this);
        }
    }

    public class TSCircleCollider2D : TSCollider2D
    {
        public FP radius = FP.One;
    }

    public class TSBoxCollider2D : TSCollider2D
    {
        public FPVector2 size = new FPVector2(1, 1);
    }

    public class TSCollision2D
    {
        public GameObject gameObject;
        public TSCollider2D collider;

        public TSCollision2D(TSCollider2D collider)
        {
            this.collider = collider;
            gameObject = collider.gameObject;
        }
    }
}
