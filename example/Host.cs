// The example host: it does Unity's part for these scripts on the stand-in of stubs/. It builds each
// scene's objects, as the scenes and the inspector would set them, runs the frames, reads typed keys
// and prints what the screen shows. No art: objects are shown by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game from standard input: each typed line becomes frames of PlayerLoop.Step followed
/// by one printed screen, and Build gives each newly loaded scene the objects and inspector values
/// its scripts read.
/// </summary>
static class Host
{
    const string Help = "Type keys among A, D, E and W, held together, with an optional count xN of frames; wait N; or click NAME.";

    static void Main(string[] args)
    {
        // The order here gives the build indexes, so with no argument the game starts at Menu.
        // buildScene must be set first, since the first Step is what builds the pending scene.
        SceneManager.scenesInBuild = new[] { "Menu", "Level1_street", "Level1_club", "Level1_bar", "Level1_club 1", "Level1_bar 1", "Level1_boss" };
        SceneManager.buildScene = Build;
        // A name that matches no scene (case aside) leaves nothing pending, so the first screen is
        // an empty scene with a blank name.
        if (args.Length > 0) SceneManager.LoadScene(args[0]); else SceneManager.LoadScene(0);
        PlayerLoop.Step();
        Print();
        for (string line; (line = Console.ReadLine()) != null; )
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            KeyCode[] keys = Keys(words, out int count);
            if (keys != null)
            {
                // The keys are held for all count frames, so GetKeyDown fires only on the first.
                // The screen is printed before the release step. A scene load requested while the
                // keys were held is built in that step and first shows on the next screen, which
                // is why the tests add "wait 1".
                for (int i = 0; i < count; i++) PlayerLoop.Step(keys);
                Print();
                PlayerLoop.Step(); // let go, so that the next line is a press of its own
                continue;
            }
            if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out int frames))
            {
                for (int i = 0; i < frames; i++) PlayerLoop.Step();
            }
            else if (words.Length > 1 && words[0] == "click" && GameObject.Find(string.Join(" ", words.Skip(1)))?.GetComponent<Button>() is Button button)
            {
                // Only the first active object of that name is tried, so buttons under hidden
                // panels can't be clicked. The Step after Invoke builds any scene a listener
                // loaded before the print.
                button.onClick.Invoke();
                PlayerLoop.Step();
            }
            else Console.WriteLine(Help);
            Print();
        }
    }

    /// <summary>
    /// "d w x3" gives count 3 and keys D and W. A failed parse leaves count 0 and the words whole,
    /// but then the "x..." word is no key letter, so the line is not keys.
    /// </summary>
    static KeyCode[] Keys(string[] words, out int count)
    {
        count = 1;
        if (words.Length > 1 && words[^1].StartsWith("x") && int.TryParse(words[^1].Substring(1), out count)) words = words[..^1];
        bool keys = words.Length > 0 && words.All(w => w.Length == 1 && "ADEW".Contains(char.ToUpper(w[0])));
        return keys ? words.Select(w => Enum.Parse<KeyCode>(w, true)).ToArray() : null;
    }

    /// <summary>
    /// The "== " header is what GameTests splits screens on. Objects print in creation order: roots
    /// here, children through Show.
    /// </summary>
    static void Print()
    {
        Console.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (GameObject g in GameObject.scene.Where(g => g.transform.parent == null)) Show(g, "");
    }

    /// <summary>
    /// An inactive object returns before its children, so a hidden parent hides its whole subtree,
    /// such as a closed Canvas with its Options.
    /// </summary>
    static void Show(GameObject g, string indent)
    {
        if (!g.activeSelf) return;
        string text = g.GetComponent<Text>()?.text, state = g.GetComponent<Animator>()?.state;
        // Adding 0f turns a rounded -0 into 0, so a position of -0.001 prints as x=0 rather than
        // x=-0.
        Console.WriteLine($"{indent}{g.name} x={MathF.Round(g.transform.position.x, 2) + 0f:0.##}"
            + (g.transform.localScale.x < 0 ? " facing left" : "")
            + (string.IsNullOrEmpty(text) ? "" : $" \"{text}\"")
            + (state == null ? "" : $" [{state}]"));
        foreach (Transform child in g.transform.children) Show(child.gameObject, indent + "  ");
    }

    static GameObject Make(string name, float x, string tag = "Untagged", GameObject parent = null)
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, 0, 0);
        g.transform.SetParent(parent?.transform);
        return g;
    }

    static GameObject Trigger(string name, float x, string tag, GameObject parent = null)
    {
        GameObject g = Make(name, x, tag, parent);
        g.AddComponent<BoxCollider2D>();
        return g;
    }

    /// <summary>
    /// Builds an NPC as an NPC-tagged trigger zone with an Animator and an NPCLinker, plus a Body
    /// child at the same x that holds the DialogueHandler. Each tuple becomes one Dialogue that
    /// follows the single id in its last field.
    /// </summary>
    static void Npc(string name, float x, params (int id, bool npc, bool male, string line, int after)[] lines)
    {
        GameObject zone = Trigger(name, x, "NPC");
        zone.AddComponent<Animator>();
        DialogueHandler handler = Trigger("Body", x, "Untagged", zone).AddComponent<DialogueHandler>();
        zone.AddComponent<NPCLinker>().actualNPC = handler.gameObject;
        handler.npcName = name;
        handler.dialogueList = lines.Select(l => new DialogueHandler.Dialogue
            { dialogue_id = l.id, NPC = l.npc, availableAsMale = l.male, dialogue = l.line, comesAfter = new List<int> { l.after } }).ToList();
    }

    /// <summary>
    /// Called by SceneManager after the old scene's objects are cleared. Every scene but Menu gets
    /// the camera, the player with its Canvas, the Switch at -4 and the mission log.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Menu")
        {
            GameObject intro = Make("Intro", 0);
            intro.AddComponent<ScrollingText>();
            intro.AddComponent<Text>().text = "One night, one club, one boss. Press E.";
            return;
        }
        Make("Main Camera", 0, "MainCamera").AddComponent<Camera>();
        GameObject player = Make("Player", 0);
        Character_Controller controller = player.AddComponent<Character_Controller>();
        controller.min = -20;
        controller.max = 30;
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<BoxCollider2D>();
        cameraController follow = player.AddComponent<cameraController>();
        follow.min = 0;
        follow.max = 20;
        controller.canvas = Make("Canvas", 0, parent: player);
        controller.canvas.SetActive(scene == "Level1_boss");
        Make("GameTime", 0, parent: controller.canvas).AddComponent<Text>();
        controller.textFields = new List<GameObject>();
        // textFields holds each option's Text child, not the button, in the order Option1 to
        // Option3.
        for (int i = 1; i <= 3; i++)
        {
            GameObject option = Make("Option" + i, 0, parent: controller.canvas);
            option.AddComponent<Button>();
            option.AddComponent<idBuffer>().character = player;
            GameObject text = Make("Text", 0, parent: option);
            text.AddComponent<Text>();
            controller.textFields.Add(text);
        }
        Trigger("Switch", -4, "Switch").AddComponent<Animator>();
        GameObject missions = Make("Missions", 0);
        triggerMissionLog missionLog = missions.AddComponent<triggerMissionLog>();
        missions.AddComponent<Button>().onClick.AddListener(missionLog.triggerMission);
        missionLog.missionLog = Make("MissionLog", 0, parent: missions);
        missionLog.missionLog.SetActive(false);
        missionLog.missionLog.AddComponent<Text>().text = "Get into the club, find the boss and beat him.";

        if (scene == "Level1_street")
        {
            Npc("Bouncer", 3,
                (1, true, false, "Ladies first. Are you on the list?", 0),
                (2, false, false, "Sure I am.", 1),
                (3, false, false, "What list?", 1),
                (4, true, false, "Then come in.WIN", 2),
                (5, true, false, "Not through this door, then.LOSE", 3),
                (6, true, true, "No more men tonight.END", 0));
            Trigger("frontDoor", 7, "frontDoor");
            Trigger("Window", 11, "raam");
        }
        else if (scene == "Level1_boss")
        {
            GameObject pimp = Trigger("Pimp", 14, "Pimp");
            pimp.AddComponent<Animator>();
            projectileShooter shooter = Make("Shooter", 14, parent: pimp).AddComponent<projectileShooter>();
            // Taken out of the scene list, these templates are never updated, collided or printed,
            // yet they stay in the shooter's projectielen list.
            foreach ((string name, int layer) in new[] { ("Lipstick", 0), ("Beer", 1) })
            {
                GameObject projectile = Trigger(name, 0, "Projectiel");
                projectile.AddComponent<SpriteRenderer>().sortingOrder = layer;
                GameObject.scene.Remove(projectile); // a prefab, kept out of the scene
                shooter.projectielen.Add(projectile);
            }
            GameObject gameOver = Make("GameOver", 0);
            LoadMenu menu = gameOver.AddComponent<LoadMenu>();
            // Both panels use the same button names, but click finds only active objects, so only
            // the shown panel's Retry and Menu answer.
            foreach (string end in new[] { "win", "lose" })
            {
                GameObject panel = Make(end, 0, parent: gameOver);
                panel.SetActive(false);
                Make("Retry", 0, parent: panel).AddComponent<Button>().onClick.AddListener(menu.retryScene);
                Make("Menu", 0, parent: panel).AddComponent<Button>().onClick.AddListener(menu.loadMenu);
            }
        }
        else
        {
            // "Level1_club 1" also contains club and gets the crowd at 4; the bar scenes get none.
            if (scene.Contains("club")) Trigger("Crowd", 4, "crowdBox");
            Trigger("Lift", 8, "lift");
            Npc("Barman", -7,
                (1, true, false, "What will it be, love?", 0),
                (2, false, false, "Where is the boss?", 1),
                (3, false, false, "Where can I dance?", 1),
                (4, true, false, "Upstairs. Take the lift.BOSS", 2),
                (5, true, false, "In the other club. Take the lift.CLUB1", 3),
                (6, true, true, "The VIP bar is upstairs.BAR1", 0),
                (7, true, true, "<<END>>", 6));
        }
    }
}
