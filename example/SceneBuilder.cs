/*
 * Build names layer 8 and clears the recorded sounds, then makes a first Scene active so the
 * prefab objects (tree, trail, crater and the asteroid with its rock, shards, collider, sound and
 * behaviours) join it. It then makes a second Scene active for the planet, orbit, player, camera,
 * three satellites, moon, spawner and score. A new GameObject joins whichever scene is active, so
 * the order of the two SetActiveScene calls keeps the prefabs out of the scene that Program and
 * the tests step. The returned instance keeps every object, so the host and the tests can read and
 * drive them.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Builds in code the scene that Unity would load, with the components set as the scene sets them,
/// and the prefabs, which live in a scene of their own that never runs. Art is left out.
/// </summary>
public class SceneBuilder
{
    public GameObject Planet, Orbit, Player, Camera, Moon, Spawner, Score;
    public GameObject Asteroid, Trail, Krater, Tree;
    public SatControl[] Sats;

    public const int SatLayer = 8;

    public static SceneBuilder Build()
    {
        var s = new SceneBuilder();
        // GetMask looks layer names up in this array, so "Sat" must be named here for
        // GetMask("Sat") to give 1 << 8; an unnamed layer adds no bit.
        LayerMask.names[SatLayer] = "Sat";
        AudioSource.played.Clear();

        // New GameObjects join SceneManager.active, so this scene collects the prefabs, and
        // nothing steps it once the next SetActiveScene replaces it.
        SceneManager.SetActiveScene(new Scene());
        s.Tree = new GameObject("Tree");
        s.Trail = new GameObject("Trail");
        s.Krater = new GameObject("Krater");
        s.Asteroid = new GameObject("Asteroid");
        s.Asteroid.AddComponent<SphereCollider>().radius = 0.2f;
        s.Asteroid.AddComponent<GravityController>();
        s.Asteroid.AddComponent<EffectSpawner>().Effect = s.Trail;
        OnHitExplode explode = s.Asteroid.AddComponent<OnHitExplode>();
        explode.NonDestructablePart = Child(s.Asteroid, "Rock", true);
        explode.DestructableParts.Add(Child(s.Asteroid, "Shard1", false));
        explode.DestructableParts.Add(Child(s.Asteroid, "Shard2", false));
        explode.KraterPrefab = s.Krater;
        explode.shoot = new[] { Clip("crash1"), Clip("crash2") };
        s.Asteroid.AddComponent<AudioSource>();
        s.Asteroid.AddComponent<RandomRotate>();

        // Instantiate adds its copies to whatever scene is active when it is called, so spawned
        // asteroids land in this one.
        SceneManager.SetActiveScene(new Scene());
        s.Planet = new GameObject("Planet") { tag = "GravitySource" };
        s.Planet.AddComponent<SphereCollider>().radius = 2;
        // The frame's contact check takes only sphere colliders, so asteroids hit the radius-2
        // sphere; the octahedron of the same size gives the mesh collider its earth and water
        // submeshes.
        s.Planet.AddComponent<MeshCollider>().sharedMesh = Octahedron(2);
        PlanetPopulator populator = s.Planet.AddComponent<PlanetPopulator>();
        populator.doodads = new[] { s.Tree };
        // GetField gives null for a name that matches no private instance field, and SetValue on
        // null then throws, so these names must match the component's fields exactly.
        Serialized(populator, "patchCount", new[] { 4 });
        Serialized(populator, "patchSize", new[] { 5 });
        Serialized(populator, "patchNoise", new[] { 30f });
        Serialized(populator, "earthMatIndex", 0);
        s.Planet.AddComponent<Rotate>();

        s.Orbit = new GameObject("Orbit");
        // A trigger of radius 3 at the origin; the player at (0, 3, 0) starts on it, and the tests
        // expect the player held 3 from its centre.
        SphereCollider orbit = s.Orbit.AddComponent<SphereCollider>();
        orbit.radius = 3;
        orbit.isTrigger = true;

        s.Player = At("Player", new Vector3(0, 3, 0));
        PlayerPhysicsController player = s.Player.AddComponent<PlayerPhysicsController>();
        player.OrbitObject = s.Orbit;
        player.audioSource1 = s.Player.AddComponent<AudioSource>();
        player.audioSource2 = s.Player.AddComponent<AudioSource>();
        player.audioSource3 = s.Player.AddComponent<AudioSource>();
        player.repairSound = Clip("repair");
        player.shieldSounds = new[] { Clip("shield1"), Clip("shield2") };
        player.shieldStaticBackground = Clip("static");

        // (0, 4, -1) is √2 ≈ 1.41 from the player, the start distance the tests expect kept as the
        // player moves.
        s.Camera = At("Camera", new Vector3(0, 4, -1));
        CameraFollowController follow = s.Camera.AddComponent<CameraFollowController>();
        follow.FollowPositionObject = s.Player;
        follow.FollowLookAtObject = s.Planet;

        // Sat1, tipped 15° about x, lies 2·3·sin 7.5° ≈ 0.78 from the player's start; Sat2 and
        // Sat3 sit 120° either way about z, about 5.2 away.
        s.Sats = new[] { Sat("Sat1", 15, 0), Sat("Sat2", 0, 120), Sat("Sat3", 0, -120) };

        s.Moon = At("Moon", new Vector3(6, 0, 0));
        s.Moon.AddComponent<GravityController>().InitialForce = new Vector3(0, 0, 1);
        s.Moon.AddComponent<OrbitController>();

        s.Spawner = new GameObject("Spawner");
        AstroidSpawner spawner = s.Spawner.AddComponent<AstroidSpawner>();
        spawner.Distance = 8;
        spawner.SpawnPrefab = s.Asteroid;

        s.Score = new GameObject("Score");
        s.Score.AddComponent<TextMeshProUGUI>().text = "0";
        s.Score.AddComponent<ScoreCounter>();
        return s;
    }

    // A satellite on the orbit, turned from the top by x and z degrees; it starts broken.
    static SatControl Sat(string name, float x, float z)
    {
        GameObject sat = At(name, Quaternion.Euler(x, 0, z) * new Vector3(0, 3, 0));
        sat.layer = SatLayer;
        SphereCollider body = sat.AddComponent<SphereCollider>();
        body.radius = 0.3f;
        body.isTrigger = true;
        SatControl control = sat.AddComponent<SatControl>();
        control.Shield = Child(sat, "Shield", false);
        control.Shield.tag = "Shield";
        SphereCollider shield = control.Shield.AddComponent<SphereCollider>();
        shield.radius = 1;
        shield.isTrigger = true;
        control.Smoke = Child(sat, "Smoke", true);
        control.Default = Child(sat, "Default", true);
        control.Selected = Child(sat, "Selected", false);
        return control;
    }

    // Earth, submesh 0, is the upper half; water, submesh 1, the lower.
    static Mesh Octahedron(float r)
    {
        var mesh = new Mesh { vertices = new[] { new Vector3(0, r, 0), new Vector3(r, 0, 0), new Vector3(0, 0, r), new Vector3(-r, 0, 0), new Vector3(0, 0, -r), new Vector3(0, -r, 0) } };
        mesh.SetTriangles(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 1 }, 0);
        // The ring runs the other way round for the bottom faces, so seen from outside they wind
        // the same way as the top faces.
        mesh.SetTriangles(new[] { 5, 2, 1, 5, 3, 2, 5, 4, 3, 5, 1, 4 }, 1);
        return mesh;
    }

    static GameObject At(string name, Vector3 position)
    {
        var o = new GameObject(name);
        o.transform.position = position;
        return o;
    }

    static GameObject Child(GameObject parent, string name, bool active)
    {
        // The child is placed on the parent before parenting; the parent setter keeps world
        // position, so the child ends at local position zero.
        GameObject child = At(name, parent.transform.position);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    // As the engine's loader sets a private [SerializeField] field.
    static void Serialized(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}
