// Stand-in for Unity's 2D and 3D physics, reduced to the spinning bodies the game and the wheel example use:
// angular velocity, angular drag, sleep and torque. No collisions.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        float velocity;
        bool awake = true;

        public float angularDrag = 0.05f;

        /// <summary>Degrees per second; setting a non-zero speed wakes the body.</summary>
        public float angularVelocity
        {
            get => velocity;
            set { velocity = value; if (value != 0) awake = true; }
        }

        /// <summary>The body's turn in degrees, which is its transform's.</summary>
        public float rotation => transform.localEulerAngles.z;

        /// <summary>A sleeping body keeps still and loses its speed until woken.</summary>
        public void Sleep() { awake = false; velocity = 0; }
        public void WakeUp() => awake = true;
        public bool IsAwake() => awake;

        internal void Step(float dt)
        {
            if (!awake) return;
            velocity /= 1 + dt * angularDrag;
            transform.Rotate(new Vector3(0, 0, velocity * dt));
        }
    }

    public enum ForceMode { Acceleration }

    public class Rigidbody : Component
    {
        Vector3 torque;

        /// <summary>Radians per second.</summary>
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        /// <summary>The acceleration is applied at the next physics step; the body's own axes are the world's here.</summary>
        public void AddRelativeTorque(Vector3 acceleration, ForceMode mode) => torque += acceleration;

        internal void Step(float dt)
        {
            angularVelocity += torque * dt;
            torque = Vector3.zero;
            float speed = angularVelocity.magnitude;
            if (speed > maxAngularVelocity) angularVelocity *= maxAngularVelocity / speed;
        }
    }

    public class Collider2D : Component { }
}
