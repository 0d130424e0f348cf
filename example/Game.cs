/*
 * Drives the game from typed commands. Start registers the six scenes with Engine and loads the
 * menu. All walks every scene object depth-first, and the lookups compare names with any "(Clone)"
 * suffix removed. Execute splits a line into words and hands them to Click, Hold, Engine.Run,
 * Stuck or Peer. It then runs one Engine frame and appends the Screen text, so the effect of each
 * command shows in the same reply. The peers list is shared state: Peer commands act on the most
 * recently added peer, and Start empties the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: the scenes of the build, the player's touches, the screen, and
/// the other players' devices for multiplayer.
/// </summary>
public static class Game
{
    /// <summary>
    /// Peers in the order open and join created them; only the last one receives leave, rpc and
    /// spawn.
    /// </summary>
    static readonly List<PhotonPeer> peers = new List<PhotonPeer>();

    /// <summary>Starts the game as the device does: the build's scenes, then scene 0.</summary>
    public static void Start()
    {
        Engine.Reset();
        // Emptied on each Start, so peers from an earlier run don't receive later commands.
        peers.Clear();
        Engine.AddScene(0, "Menu", MenuScene.Build);
        for (int track = 1; track <= 4; track++)
        {
            // A for-loop variable is shared across iterations, so each lambda captures its own
            // copy: scene 3 calls RaceScene.Build(3), not Build(5).
            int t = track;
            Engine.AddScene(t, "Track" + t, () => RaceScene.Build(t));
        }
        Engine.AddScene(5, "Loader", LoaderScene.Build);
        Engine.LoadScene(0);
    }

    /// <summary>Every object of the scene, inactive ones too, parents before their children.</summary>
    public static IEnumerable<GameObject> All()
    {
        // Each root is expanded by Tree, giving pre-order: a parent, then each child's whole
        // subtree in child-index order.
        return Engine.Roots().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (GameObject child in Tree(go.transform.GetChild(i).gameObject)) yield return child;
    }

    static string Plain(string name)
    {
        // Cuts exactly seven characters, the length of "(Clone)": "Tank(Clone)" becomes "Tank";
        // other names come back unchanged.
        return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
    }

    /// <summary>The first object of that name, "(Clone)" left out, active or not.</summary>
    public static GameObject Find(string name)
    {
        // Gives null when nothing matches; with repeated names, the first in All's order wins.
        return All().FirstOrDefault(go => Plain(go.name) == name);
    }

    public static T Find<T>(string name)
    {
        GameObject go = Find(name);
        // Yields default(T), null for reference types, instead of calling GetComponent on a
        // missing object.
        return go == null ? default(T) : go.GetComponent<T>();
    }

    static T Shown<T>(string name, int number) where T : Component
    {
        // Number is 1-based, so 2 skips the first match; 1 or less gives the first, and a number
        // past the count gives null.
        return All().Where(go => go.activeInHierarchy && Plain(go.name) == name && go.GetComponent<T>() != null)
            .Select(go => go.GetComponent<T>()).Skip(number - 1).FirstOrDefault();
    }

    /// <summary>Touches the shown button of that name (the number tells same-named ones apart); one that is hidden or off does nothing.</summary>
    public static bool Click(string name, int number = 1)
    {
        Button b = Shown<Button>(name, number);
        // Returning false lets Execute print "(nothing happens)".
        if (b == null || !b.interactable) return false;
        b.onClick.Invoke();
        return true;
    }

    public static bool Hold(string name, bool down)
    {
        HoldButton h = Shown<HoldButton>(name, 1);
        if (h == null) return false;
        h.Hold(down);
        return true;
    }

    /// <summary>The active scene, each shown text, each shown button (and its picture), each hold button.</summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + "\n");
        foreach (GameObject go in All().Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Image image = go.GetComponent<Image>();
            string name = Plain(go.name);
            if (text != null) screen.Append(name + ": " + text.text + "\n");
            if (button != null)
                screen.Append("[" + name + "]" + (image.sprite != null ? " " + image.sprite.name : "") + (button.interactable ? "" : " (off)") + "\n");
            else if (image != null && image.sprite != null) screen.Append(name + ": " + image.sprite.name + "\n");
            if (go.GetComponent<HoldButton>() != null) screen.Append("[" + name + "] (hold)\n");
        }
        return screen.ToString();
    }

    /// <summary>One typed command; then one frame runs and the screen is returned.</summary>
    public static string Execute(string line)
    {
        // Empties are dropped, so a blank line has no words and FirstOrDefault gives null,
        // reaching case null.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string reply = "";
        switch (words.FirstOrDefault())
        {
            case "click":
                // "click Easy" touches the first shown Easy button; a third word N picks the Nth
                // one of that name.
                if (!Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1)) reply = "(nothing happens)\n";
                break;
            case "press":
            case "release":
                if (!Hold(words[1], words[0] == "press")) reply = "(nothing happens)\n";
                break;
            case "wait":
                // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "stuck":
                Stuck(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "peer":
                reply = Peer(words.Skip(1).ToArray());
                break;
            // A blank line changes nothing but still runs the frame below; Program uses this for
            // its first screen.
            case null:
                break;
            default:
                reply = "commands: click NAME [N], press NAME, release NAME, wait SECONDS, stuck SECONDS, peer ..., leave\n";
                break;
        }
        // The frame runs after any command, so the returned screen reflects the command's effects.
        Engine.Frame();
        return reply + Screen();
    }

    /// <summary>The player's tank held still, as against a wall, which the physics stand-in has none of.</summary>
    public static void Stuck(float seconds)
    {
        // Frames are seconds over Engine.Step, rounded: with a Step of 0.02, one second gives 50
        // frames.
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++)
        {
            // Velocity is zeroed before the frame and the position restored after it, so the tank
            // ends each frame where it began while the rest of the frame still runs.
            TankPhysicsController.Instance.Rigidbody.velocity = Vector3.zero;
            Vector3 at = TankPhysicsController.Instance.transform.position;
            Engine.Frame();
            TankPhysicsController.Instance.transform.position = at;
        }
    }

    static string Peer(string[] args)
    {
        PhotonPeer last = peers.LastOrDefault();
        switch (args.FirstOrDefault())
        {
            case "open":
                // IsStart is true only when the third word is "started", as in "peer open Room1
                // started".
                peers.Add(PhotonPeer.OpenRoom(args[1], new Hashtable { { "IsStart", args.Length > 2 && args[2] == "started" } }));
                return "";
            case "join":
                peers.Add(PhotonPeer.JoinMyRoom());
                return "";
            case "leave":
                last.Leave();
                // After removal, the previous peer becomes the target of later commands.
                peers.Remove(last);
                return "";
            case "rpc":
                // Words that parse as int are sent as ints, the rest as strings: "5" becomes 5,
                // "red" stays "red".
                object[] values = args.Skip(3).Select(a => int.TryParse(a, out int n) ? (object)n : a).ToArray();
                last.Rpc(Find<PhotonView>(args[1]), args[2], values);
                return "";
            case "spawn":
                // Indexes Map.PointsSpawn, so a track scene has to be loaded; the object takes
                // that point's position and rotation.
                Transform point = Map.Instance.PointsSpawn[int.Parse(args[2])].transform;
                last.Instantiate(args[1], point.position, point.rotation);
                return "";
            case "sent":
                // Each recorded message prints on its own line. The record is then cleared, so the
                // next "peer sent" lists only newer messages.
                string sent = string.Concat(PhotonPeer.Sent.Select(s => "sent: " + s + "\n"));
                PhotonPeer.Sent.Clear();
                return sent;
        }
        return "peer open NAME [started] | peer join | peer leave | peer rpc OBJECT METHOD [ARGS] | peer spawn PREFAB POINT | peer sent\n";
    }
}
