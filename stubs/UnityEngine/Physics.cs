// Stand-in for the Unity engine's physics (Physics, RaycastHit, Collider, Rigidbody): no
// simulation; what a ray hits is set by the host.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collider : Component
    {
        /// <summary>The Rigidbody on this object or its nearest parent with one.</summary>
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class Rigidbody : Component
    {
    }

    public static class Physics
    {
        /// <summary>What the next rays hit; none when null.</summary>
        public static RaycastHit? target;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = target ?? default;
            return target.HasValue;
        }
    }
}
