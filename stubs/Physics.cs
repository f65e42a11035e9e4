// A stand-in for Unity, not the engine: only what src/ and the example call. Bodies, colliders, sound.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using SN = System.Numerics;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        Vector3? moveTo;
        Quaternion? turnTo;

        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;

        /// <summary>
        /// Velocity changes at once, and Impulse is also scaled by fixedDeltaTime here, while Unity
        /// changes velocity by force over mass directly.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void MovePosition(Vector3 position) => moveTo = position;
        public void MoveRotation(Quaternion rot) => turnTo = rot;

        // Bodies have mass 1, so Force and Acceleration are alike.
        Vector3 Change(Vector3 f, ForceMode mode) => mode == ForceMode.VelocityChange ? f : f * Time.fixedDeltaTime;

        // One physics step: moves and turns the body by its velocities.
        internal void Step(float dt)
        {
            transform.position = (moveTo ?? transform.position) + velocity * dt;
            Quaternion r = turnTo ?? transform.rotation;
            float spin = angularVelocity.n.Length();
            transform.rotation = spin > 0 ? new Quaternion(SN.Quaternion.CreateFromAxisAngle(angularVelocity.n / spin, spin * dt)) * r : r;
            moveTo = null;
            turnTo = null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        // The nearest triangle of the mesh, placed by this transform, that the ray crosses.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // Only triangleIndex is filled here; Unity also sets the hit's point, normal and
            // distance.
            hitInfo = default;
            bool found = false;
            int[] triangles = sharedMesh.triangles;
            for (int i = 0; i < triangles.Length; i += 3)
            {
                float distance = Crossing(ray.origin.n, ray.direction.n, Vertex(triangles[i]), Vertex(triangles[i + 1]), Vertex(triangles[i + 2]));
                if (distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.triangleIndex = i / 3;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Scale is ignored here, unlike Unity, which applies the transform's scale to mesh
        /// vertices.
        /// </summary>
        SN.Vector3 Vertex(int index) => (transform.position + transform.rotation * sharedMesh.vertices[index]).n;

        // Moeller-Trumbore: the distance along the ray to the triangle, or -1 where it misses.
        static float Crossing(SN.Vector3 origin, SN.Vector3 direction, SN.Vector3 a, SN.Vector3 b, SN.Vector3 c)
        {
            SN.Vector3 e1 = b - a, e2 = c - a, p = SN.Vector3.Cross(direction, e2);
            float det = SN.Vector3.Dot(e1, p);
            if (MathF.Abs(det) < 1e-7f) return -1;
            SN.Vector3 s = origin - a, q = SN.Vector3.Cross(s, e1);
            float u = SN.Vector3.Dot(s, p) / det, v = SN.Vector3.Dot(direction, q) / det;
            return u < 0 || v < 0 || u + v > 1 ? -1 : SN.Vector3.Dot(e2, q) / det;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        readonly List<int[]> submeshes = new List<int[]>();

        // All submeshes in order, a new copy each read.
        public int[] triangles => submeshes.SelectMany(s => s).ToArray();

        public int[] GetTriangles(int submesh) => (int[])submeshes[submesh].Clone();

        public void SetTriangles(int[] triangles, int submesh)
        {
            while (submeshes.Count <= submesh) submeshes.Add(new int[0]);
            submeshes[submesh] = triangles;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;

        public ContactPoint GetContact(int index) => contacts[index];
    }

    public static class Physics
    {
        /// <summary>
        /// Only sphere colliders are tested here; Unity's query finds colliders of every shape.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            SceneManager.active.Live<SphereCollider>()
                .Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && Vector3.Distance(c.transform.position, position) <= radius + c.radius)
                .ToArray<Collider>();
    }

    public class AudioClip : Object { }

    // Plays nothing: every clip it is asked to play is kept in order in played, for the host to show.
    public class AudioSource : Component
    {
        public static readonly List<AudioClip> played = new List<AudioClip>();
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip oneShot, float volumeScale) => played.Add(oneShot);
        /// <summary>
        /// The delay is ignored here; Unity starts the clip after that many seconds.
        /// </summary>
        public void PlayDelayed(float delay) => played.Add(clip);
    }
}
