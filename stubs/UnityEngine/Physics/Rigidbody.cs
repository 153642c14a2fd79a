// Stand-in for UnityEngine's Rigidbody, ConstantForce and Rigidbody2D: velocities integrated each physics step (gravity when on), no solver.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        Vector3 vel, angVel, accel, angAccel;
        /// <summary>
        /// Only Sleep sets this, so a still body is never put to sleep automatically, unlike in
        /// Unity.
        /// </summary>
        internal bool sleeping;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get => vel; set { vel = value; sleeping = false; } }
        public Vector3 angularVelocity { get => angVel; set { angVel = value; sleeping = false; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            if (mode == ForceMode.Force) accel += force / mass;
            else if (mode == ForceMode.Acceleration) accel += force;
            else vel += mode == ForceMode.Impulse ? force / mass : force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            sleeping = false;
            // Torque is divided by mass rather than by an inertia tensor as in Unity, so angular
            // response here ignores the body's shape.
            if (mode == ForceMode.Force) angAccel += torque / mass;
            else if (mode == ForceMode.Acceleration) angAccel += torque;
            else angVel += mode == ForceMode.Impulse ? torque / mass : torque;
        }

        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) { accel = angAccel = Vector3.zero; return; }
            if (useGravity) accel += Physics.gravity;
            foreach (var cf in GetComponents<ConstantForce>()) if (cf.isActiveAndEnabled) { accel += cf.force / mass; angAccel += cf.torque / mass; }
            vel = (vel + accel * dt) * Mathf.Clamp01(1 - drag * dt);
            angVel = (angVel + angAccel * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            accel = angAccel = Vector3.zero;
            var t = transform;
            t.position += vel * dt;
            float w = angVel.magnitude;
            if (w > 0) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angVel / w) * t.rotation;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force { get; set; }
        public Vector3 torque { get; set; }
    }

    public class Rigidbody2D : Component
    {
        Vector2 vel, force;
        float angVel, torque;
        Vector2? move;
        internal bool sleeping;
        public float mass { get; set; } = 1f;
        public float inertia { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public Vector2 velocity { get => vel; set { vel = value; sleeping = false; } }
        public float angularVelocity { get => angVel; set { angVel = value; sleeping = false; } }
        public Vector2 position { get => transform.position; set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); } }

        public void AddForceAtPosition(Vector2 f, Vector2 pos, ForceMode2D mode = ForceMode2D.Force)
        {
            sleeping = false;
            Vector2 r = pos - position;
            float tq = r.x * f.y - r.y * f.x;
            if (mode == ForceMode2D.Force) { force += f; torque += tq; }
            else { vel += f / mass; angVel += tq / inertia * Mathf.Rad2Deg; }
        }

        public void MovePosition(Vector2 p) { move = p; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        internal void Step(float dt)
        {
            if (move.HasValue) { position = move.Value; move = null; }
            if (isKinematic) { force = Vector2.zero; torque = 0; position += vel * dt; transform.Rotate(0, 0, angVel * dt, Space.World); return; }
            if (sleeping) { force = Vector2.zero; torque = 0; return; }
            vel = (vel + (force / mass + Physics2D.gravity * gravityScale) * dt) * Mathf.Clamp01(1 - drag * dt);
            angVel = (angVel + torque / inertia * Mathf.Rad2Deg * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            force = Vector2.zero; torque = 0;
            position += vel * dt;
            if (angVel != 0) transform.Rotate(0, 0, angVel * dt, Space.World);
        }
    }
}
