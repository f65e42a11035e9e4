// The start: does the engine's part. It builds the scene, runs frames with the input typed on
// stdin, one line "FRAMES VERTICAL HORIZONTAL [BUTTON]" at a time, and prints the game's state.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

// Seeding UnityEngine.Random makes runs given the same input lines draw the same random numbers.
UnityEngine.Random.InitState(1);
SceneBuilder game = SceneBuilder.Build();
int frame = 0;
string line;
while ((line = System.Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    // "50 1 0" runs 50 frames with Vertical 1 and Horizontal 0; the floats parse with the
    // invariant culture, so "0.5" reads the same in any locale.
    if (words.Length < 3 || words.Length > 4 || !int.TryParse(words[0], out int frames) || frames < 1
        || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float vertical)
        || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float horizontal))
    {
        System.Console.WriteLine("usage: FRAMES VERTICAL HORIZONTAL [BUTTON], e.g. '50 1 0' or '1 0 0 Jump'");
        continue;
    }
    // The axes are never cleared, so they hold for every frame of this line and after it, until a
    // later line sets them again.
    Input.axes["Vertical"] = vertical;
    Input.axes["Horizontal"] = horizontal;
    for (int i = 0; i < frames; i++, frame++)
    {
        // The button is added only before the first of these frames; Step clears buttonsDown at
        // the end of each frame, so it reads as pressed once.
        if (i == 0 && words.Length == 4) Input.buttonsDown.Add(words[3]);
        SceneManager.GetActiveScene().Step();
    }
    System.Console.WriteLine(Status());
}

string Status()
{
    // FindObjectsOfType lists only objects active in the hierarchy, so the trail and crater counts
    // leave out inactive ones.
    Transform[] all = Object.FindObjectsOfType<Transform>();
    Transform[] trees = game.Planet.GetComponentsInChildren<Transform>().Where(t => t.gameObject.name == "Tree").ToArray();
    SatControl selected = game.Sats.FirstOrDefault(s => s.Selected.activeSelf);
    // The planet's heading in degrees about y: a forward of (1, 0, 0) gives atan2(1, 0) = 90.
    Vector3 turn = game.Planet.transform.forward;
    string clips = string.Join(",", AudioSource.played.Select(c => c.name));
    // Clearing after reading makes "clips" name only the sounds played since the last status line.
    AudioSource.played.Clear();
    return string.Format(CultureInfo.InvariantCulture,
        "frame {0} | player {1} | selected {2} | shields {3}/{4} | score {5} | asteroids {6} | trails {7} | craters {8} | trees {9} (on earth {10}) | camera {11:0.00} | moon {12:0.00} | planet turn {13:0.0} | static {14:0.000} | clips {15}",
        frame, game.Player.transform.position, selected == null ? "-" : selected.gameObject.name,
        game.Sats.Count(s => s.Shield.activeSelf), game.Sats.Length, game.Score.GetComponent<TextMeshProUGUI>().text,
        Object.FindObjectsOfType<OnHitExplode>().Length, all.Count(t => t.gameObject.name == "Trail"), all.Count(t => t.gameObject.name == "Krater"),
        trees.Length, trees.Count(t => (t.rotation * Vector3.up).y > 0),
        Vector3.Distance(game.Camera.transform.position, game.Player.transform.position),
        Vector3.Distance(game.Moon.transform.position, game.Planet.transform.position),
        System.MathF.Atan2(turn.x, turn.z) * 180 / System.MathF.PI,
        game.Player.GetComponent<PlayerPhysicsController>().audioSource3.volume, clips);
}
