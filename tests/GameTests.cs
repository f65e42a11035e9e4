/*
 * Input, the active scene and AudioSource.played are static, so the constructor clears the input,
 * reseeds and builds a fresh scene, and xUnit makes a new instance for each test. Run steps the
 * active scene, Drop copies the asteroid prefab into it, and Stride and Turn step one frame and
 * measure. Most tests run one frame first, so every Start has run before the test moves, activates
 * or drops anything, and then check the effect a frame or more later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Xunit;

// Each test builds the example's scene and runs frames through the stand-in's frame step.
public class GameTests
{
    readonly SceneBuilder game;

    public GameTests()
    {
        Input.axes.Clear();
        Input.buttonsDown.Clear();
        // Reseeding before Build gives each test the same random draws, whatever ran before it.
        Random.InitState(1);
        game = SceneBuilder.Build();
    }

    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) SceneManager.GetActiveScene().Step();
    }

    GameObject Drop(Vector3 position)
    {
        // The copy is unstarted, so its Start runs at the next Step, after this position is set.
        GameObject asteroid = Object.Instantiate(game.Asteroid);
        asteroid.transform.position = position;
        return asteroid;
    }

    /// <summary>
    /// Found only while active and not yet removed by a Destroy at the end of a frame.
    /// </summary>
    static bool InScene(GameObject o) => Object.FindObjectsOfType<Transform>().Any(t => t.gameObject == o);
    static GameObject Part(GameObject o, string name) => o.GetComponentsInChildren<Transform>().First(t => t.gameObject.name == name).gameObject;
    string Score => game.Score.GetComponent<TextMeshProUGUI>().text;
    Transform Player => game.Player.transform;
    PlayerPhysicsController Pilot => game.Player.GetComponent<PlayerPhysicsController>();

    // How far the object moves in one frame.
    static float Stride(Transform t)
    {
        Vector3 position = t.position;
        Run(1);
        return Vector3.Distance(position, t.position);
    }

    // How far the object's axes turn in one frame.
    static float Turn(Transform t)
    {
        Vector3 forward = t.forward, up = t.rotation * Vector3.up;
        Run(1);
        return Vector3.Distance(forward, t.forward) + Vector3.Distance(up, t.rotation * Vector3.up);
    }

    [Fact]
    public void SpawnerSendsWavesOfMinToMaxAsteroidsAtDistanceFromTheSourceFoundByTag()
    {
        game.Spawner.GetComponent<AstroidSpawner>().SpawnDelay = 0;
        var sizes = new HashSet<int>();
        var seen = new HashSet<OnHitExplode>();
        for (int wave = 0; wave < 20; wave++)
        {
            Run(1);
            // seen.Add is true only for an asteroid not met before, so spawned holds just this
            // frame's new ones.
            OnHitExplode[] spawned = Object.FindObjectsOfType<OnHitExplode>().Where(seen.Add).ToArray();
            sizes.Add(spawned.Length);
            Assert.All(spawned, a =>
            {
                Assert.Equal(8, Vector3.Distance(a.transform.position, game.Planet.transform.position), 3);
                Assert.Same(game.Planet, a.GetComponent<GravityController>().GravityObject);
                Assert.Same(game.Planet, a.GetComponent<EffectSpawner>().GravityObject);
            });
        }
        // A frame with no new asteroid would add 0 to sizes and fail this check.
        Assert.Equal(new[] { 1, 2, 3 }, sizes.OrderBy(n => n));
    }

    [Fact]
    public void GravityGivesTheInitialForceOnceThenPullsTowardThePlanet()
    {
        game.Moon.GetComponent<OrbitController>().Force = 0;
        Run(2);
        Vector3 velocity = game.Moon.GetComponent<Rigidbody>().velocity;
        Assert.Equal(1, velocity.z, 3);
        // The planet is 6 away along −x; the expected x speed is two 0.02-second steps of an
        // acceleration of 1/6 toward it: −2·0.02/6 ≈ −0.0067.
        Assert.Equal(-2 * 0.02f / 6, velocity.x, 4);
    }

    [Fact]
    public void OrbitControllerPushesItsBodyAlongItsForward()
    {
        game.Moon.GetComponent<OrbitController>().Force = 50;
        Run(10);
        // Expected z speed: 1 + 10·50·0.02·0.02 = 1.2.
        Assert.Equal(1 + 10 * 50 * 0.02f * 0.02f, game.Moon.GetComponent<Rigidbody>().velocity.z, 2);
    }

    [Fact]
    public void TrailStartsFacingThePlanetAndFollowsItsAsteroid()
    {
        GameObject asteroid = Drop(new Vector3(0, 0, 7));
        Run(20);
        Transform trail = asteroid.GetComponent<EffectSpawner>().EffectInstance.transform;
        Assert.True(asteroid.transform.position.z < 6.99f);
        Assert.Equal(0, Vector3.Distance(trail.position, asteroid.transform.position), 4);
        // An up of (0, 0, 1) points along the line from the planet's centre out to the drop point
        // at (0, 0, 7).
        Assert.Equal(1, (trail.rotation * Vector3.up).z, 3);
    }

    [Fact]
    public void AsteroidOnARaisedShieldGoesWithItsTrailBreaksTheSatelliteAndScoresOne()
    {
        Run(1);
        SatControl sat = game.Sats[1];
        // With the shield up, its radius-1 trigger covers the satellite's centre, where the
        // asteroid is dropped.
        sat.Activate(true);
        GameObject asteroid = Drop(sat.transform.position);
        Run(1);
        Assert.False(InScene(asteroid));
        Assert.False(InScene(asteroid.GetComponent<EffectSpawner>().EffectInstance));
        Assert.True(sat.Smoke.activeSelf && !sat.Shield.activeSelf);
        Assert.Equal("1", Score);
    }

    [Fact]
    public void AsteroidOnThePlanetBreaksLeavesACraterCostsAPointAndGoesAfterDestroyAfter()
    {
        Run(1);
        AudioSource.played.Clear();
        // Asteroid radius 0.2 plus planet radius 2 is 2.2, so at 2.1 they overlap by 0.1 on the
        // next Step.
        GameObject asteroid = Drop(new Vector3(0, 2.1f, 0));
        Run(1);
        Assert.False(Part(asteroid, "Rock").activeSelf);
        Assert.True(Part(asteroid, "Shard1").activeSelf && Part(asteroid, "Shard2").activeSelf);
        Assert.False(asteroid.GetComponent<RandomRotate>().enabled);
        Assert.False(InScene(asteroid.GetComponent<EffectSpawner>().EffectInstance));
        Assert.Equal("-1", Score);
        Assert.Contains(AudioSource.played.Single().name, new[] { "crash1", "crash2" });
        Transform crater = Object.FindObjectsOfType<Transform>().Single(t => t.gameObject.name == "Krater");
        Assert.Equal(0, Vector3.Distance(crater.position, new Vector3(0, 2, 0)), 3);
        // The crater sits on the surface under the drop point, its forward pointing down into the
        // planet.
        Assert.Equal(-1, crater.forward.y, 3);
        // Lifted off, it falls back within DestroyAfter and takes nothing more.
        asteroid.transform.position = new Vector3(0, 2.3f, 0);
        Run(40);
        Assert.Equal("-1", Score);
        Assert.Single(AudioSource.played);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Krater");
        // After the hit frame the asteroid is still there 140 frames on and gone by 150, that is
        // 2.8 to 3 seconds at 0.02 s a frame.
        Run(100);
        Assert.True(InScene(asteroid));
        Run(10);
        Assert.False(InScene(asteroid));
    }

    [Fact]
    public void OtherCollisionsAndTriggersChangeNothing()
    {
        Run(1);
        // Two asteroids that touch, and one in a broken satellite's own trigger and the orbit's.
        GameObject[] asteroids = { Drop(new Vector3(0, 0, 7)), Drop(new Vector3(0, 0, 7.3f)), Drop(game.Sats[1].transform.position) };
        Run(1);
        Assert.All(asteroids, a => Assert.True(InScene(a) && Part(a, "Rock").activeSelf));
        Assert.True(game.Sats[1].Smoke.activeSelf);
        Assert.Equal("0", Score);
    }

    [Fact]
    public void ScoreCountsEveryHitAndGoesBelowZero()
    {
        Run(1);
        Drop(new Vector3(0, 2.1f, 0));
        // Both poles are hit in the same frame; each takes a point, so the score passes zero to
        // −2.
        Drop(new Vector3(0, -2.1f, 0));
        Run(1);
        Assert.Equal("-2", Score);
    }

    [Fact]
    public void CameraKeepsItsStartDistanceToThePlayerAndLooksAtThePlanet()
    {
        Transform camera = game.Camera.transform;
        float start = Vector3.Distance(camera.position, Player.position);
        Run(1);
        // Moved after Start, the player must be caught up with by the camera within the next
        // frame.
        Player.position = new Vector3(3, 0, 0);
        Run(1);
        Assert.Equal(start, Vector3.Distance(camera.position, Player.position), 3);
        Assert.Equal(0, Vector3.Distance(camera.forward, (game.Planet.transform.position - camera.position).normalized), 3);
    }

    [Fact]
    public void TreesStandOnlyOnTheEarthSubmeshAndTheMeshColliderGoesOff()
    {
        Run(1);
        Transform[] trees = game.Planet.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name == "Tree").ToArray();
        Assert.InRange(trees.Length, 1, 19);
        // A tree whose up axis points above the horizon stands on the upper half, the earth
        // submesh.
        Assert.All(trees, t => Assert.True((t.rotation * Vector3.up).y > 0));
        Assert.False(game.Planet.GetComponent<MeshCollider>().enabled);
    }

    [Fact]
    public void PlayerSpeedsUpTurnsAndStaysOnTheOrbit()
    {
        Input.axes["Vertical"] = 1;
        Run(1);
        float early = Stride(Player);
        Run(40);
        Assert.True(Stride(Player) > 2 * early);
        Assert.Equal(3, Vector3.Distance(Player.position, Vector3.zero), 1);
        Input.axes["Vertical"] = 0;
        Input.axes["Horizontal"] = 1;
        Vector3 forward = Player.forward;
        Run(10);
        // 0.1736 is sin 10°, and two unit vectors θ apart are 2·sin(θ/2) apart, so this expects a
        // turn of 20° in 10 frames.
        Assert.Equal(2 * 0.1736, Vector3.Distance(forward, Player.forward), 2);
    }

    [Fact]
    public void SpeedStopsAtMaxSpeedAndBrakingStopsAtZero()
    {
        Pilot.Acceleration = 100;
        Input.axes["Vertical"] = 1;
        Run(2);
        // With acceleration 100, two frames reach MaxSpeed, so a frame's stride is MaxSpeed ·
        // 0.02.
        Assert.Equal(Pilot.MaxSpeed * Time.fixedDeltaTime, Stride(Player), 2);
        Input.axes["Vertical"] = -1;
        Run(100);
        Assert.Equal(0, Stride(Player), 2);
    }

    [Fact]
    public void PlayerStartsOnTheOrbitRoundItsCentre()
    {
        game.Orbit.transform.position = new Vector3(10, 0, 0);
        Player.position = new Vector3(10, 5, 0);
        Run(1);
        // With the orbit moved to (10, 0, 0), the player 5 above it must be back at radius 3 after
        // one frame.
        Assert.Equal(0, Vector3.Distance(Player.position, new Vector3(10, 3, 0)), 3);
    }

    [Fact]
    public void JumpNearASatelliteRaisesItsShieldWithSoundsAndStaticAndTheNearestIsHighlighted()
    {
        Run(1);
        AudioSource.played.Clear();
        // Sats[0] is about 0.78 from the player, the nearest one; Step clears the button after
        // this frame.
        Input.buttonsDown.Add("Jump");
        Run(1);
        SatControl near = game.Sats[0], other = game.Sats[1];
        Assert.True(near.Shield.activeSelf && !near.Smoke.activeSelf);
        Assert.Equal("repair", AudioSource.played[0].name);
        Assert.StartsWith("shield", AudioSource.played[1].name);
        Assert.Equal(0.07f / 3, Pilot.audioSource3.volume, 4);
        Assert.True(near.Selected.activeSelf);
        Player.position = other.transform.position;
        Run(1);
        Assert.True(other.Selected.activeSelf && !near.Selected.activeSelf && near.Default.activeSelf);
    }

    [Fact]
    public void ButtonAwayFromEverySatelliteRepairsAndPlaysNothing()
    {
        Run(1);
        AudioSource.played.Clear();
        // (0, −3, 0) is 3 from Sat2 and Sat3 and nearly 6 from Sat1.
        Player.position = new Vector3(0, -3, 0);
        Input.buttonsDown.Add("Fire1");
        Run(1);
        Assert.DoesNotContain(game.Sats, s => s.Shield.activeSelf || s.Selected.activeSelf);
        Assert.Empty(AudioSource.played);
        Assert.Equal(0, Pilot.audioSource3.volume);
    }

    [Fact]
    public void RandomRotateSpinsItsAsteroidAtASteadyRate()
    {
        GameObject asteroid = Drop(new Vector3(0, 0, 7));
        Run(2);
        float early = Turn(asteroid.transform);
        Run(30);
        Assert.True(early > 0);
        // The two frames let Start run before the first measurement; the turn 30 frames later must
        // match it.
        Assert.Equal(early, Turn(asteroid.transform), 3);
    }

    [Fact]
    public void RotateTurnsThePlanetSpeedDegreesASecond()
    {
        Run(50);
        // 50 frames of 0.02 s make 1 s, so the expected forward is (0, 0, 1) turned 10° about y.
        Assert.Equal(0, Vector3.Distance(Quaternion.Euler(0, 10, 0) * new Vector3(0, 0, 1), game.Planet.transform.forward), 3);
    }
}
