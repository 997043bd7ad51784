// Stand-in for Unity's physics (UnityEngine): every collider is an axis-aligned box at its transform's position,
// sized by its world scale. Only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders, rays and layer masks, with raycasts tested against boxes rather than meshes.
    /// </summary>
    public class Collider : Component { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector2 textureCoord;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, ~0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (Collider collider in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                if ((layerMask & 1 << collider.gameObject.layer) == 0) continue;
                Vector3 size = collider.transform.lossyScale, min = collider.transform.position - size * 0.5f;
                float near = 0, far = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float t1 = (min[axis] - ray.origin[axis]) / ray.direction[axis];
                    float t2 = (min[axis] + size[axis] - ray.origin[axis]) / ray.direction[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!(near <= far && near <= hitInfo.distance)) continue;
                Vector3 point = ray.origin + ray.direction * near;
                // The texture coordinate comes from the hit point's x and y within the box, not
                // from mesh UVs as in Unity.
                hitInfo = new RaycastHit { collider = collider, distance = near,
                    textureCoord = new Vector2((point.x - min.x) / size.x, (point.y - min.y) / size.y) };
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        public static readonly List<string> layers = new List<string> { "Default" }; // stand-in's own: the project's layer names
        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
        /// <summary>
        /// An unknown name adds 1 &lt;&lt; -1 here, while Unity leaves it out of the mask, and a
        /// repeated name is summed rather than ORed.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(name => 1 << NameToLayer(name));
    }
}
