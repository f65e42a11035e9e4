// A stand-in for Unity, not the engine: only what src/ and the example call. The scene and its frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> objects = new List<GameObject>();
        internal readonly List<GameObject> destroyed = new List<GameObject>();
        HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        public void Step()
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            CallAll("FixedUpdate");
            foreach (Rigidbody body in Live<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            Contacts();
            CallAll("Update");
            foreach (GameObject o in destroyed)
            {
                o.transform._parent?.children.Remove(o.transform);
                foreach (Transform t in o.GetComponentsInChildren<Transform>()) objects.Remove(t.gameObject);
            }
            destroyed.Clear();
            Input.buttonsDown.Clear();
        }

        void CallAll(string method)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) Call(b, method, null);
        }

        // Private methods too; disabled behaviours, those not started and those of inactive objects get no call.
        static void Call(MonoBehaviour b, string method, object arg)
        {
            if (method != "Start" && !(b.started && b.enabled && b.gameObject.activeInHierarchy)) return;
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, arg == null ? null : new[] { arg });
        }

        // Sphere pairs with a body on either side: a pair that starts to touch sends OnTriggerEnter
        // where either is a trigger, else OnCollisionEnter; solid bodies stop at the surface.
        void Contacts()
        {
            var now = new HashSet<(Collider, Collider)>();
            var messages = new List<Action>();
            List<SphereCollider> all = Live<SphereCollider>().FindAll(c => c.enabled);
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    SphereCollider a = all[i], b = all[j];
                    Rigidbody bodyA = a.GetComponentInParent<Rigidbody>(), bodyB = b.GetComponentInParent<Rigidbody>();
                    Vector3 gap = a.transform.position - b.transform.position;
                    float depth = a.radius + b.radius - gap.n.Length();
                    if ((bodyA == null && bodyB == null) || depth < 0) continue;
                    now.Add((a, b));
                    Vector3 normal = gap.normalized;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!touching.Contains((a, b)))
                    {
                        object toA = trigger ? b : Hit(b, normal), toB = trigger ? a : Hit(a, -normal);
                        string method = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
                        messages.Add(() => Send(a, method, toA));
                        messages.Add(() => Send(b, method, toB));
                    }
                    if (!trigger)
                    {
                        Stop(bodyA, normal, depth);
                        Stop(bodyB, -normal, depth);
                    }
                }
            }
            touching = now;
            foreach (Action message in messages) message();
        }

        // The contact on the other's surface, its normal pointing from the other toward this one.
        static Collision Hit(SphereCollider other, Vector3 normal) => new Collision
        {
            gameObject = other.gameObject,
            contacts = new[] { new ContactPoint { point = other.transform.position + normal * other.radius, normal = normal } }
        };

        // Out to the surface, less a skin that keeps the pair touching; the velocity into the other goes.
        static void Stop(Rigidbody body, Vector3 normal, float depth)
        {
            if (body == null) return;
            body.transform.position += normal * (depth - 0.001f);
            float into = System.Numerics.Vector3.Dot(body.velocity.n, normal.n);
            if (into < 0) body.velocity -= normal * into;
        }

        // To the behaviours of the collider's object and of its body's object.
        static void Send(Collider collider, string method, object arg)
        {
            List<Component> targets = collider.gameObject.components.ToList();
            Rigidbody body = collider.GetComponentInParent<Rigidbody>();
            if (body != null && body.gameObject != collider.gameObject) targets.AddRange(body.gameObject.components);
            foreach (MonoBehaviour b in targets.OfType<MonoBehaviour>()) Call(b, method, arg);
        }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene();

        public static Scene GetActiveScene() => active;
        public static void SetActiveScene(Scene scene) => active = scene;
    }
}

namespace TMPro
{
    // A stand-in for TextMeshPro's UI text: it only holds the text.
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
