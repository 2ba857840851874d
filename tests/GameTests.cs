/*
 * Checks the game end to end: every test but the last runs the built Game.dll in a child process
 * on a starting scene, types lines into it and asserts on the printed screens. Positions follow
 * from walking 0.1 per frame, so "D x30" from x=0 reaches 3. The last test instead calls
 * DialogueHandler.getAvailableDialogue in this process on hand-built objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    // Plays the built game in a process of its own, as a player does: the typed lines in, and back
    // the printed screens, [0] before the first line and [i] after line i.
    static string[] Play(string scene, params string[] lines)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { "Game.dll", scene })
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        using Process game = Process.Start(start);
        // Standard error, where MonoBehaviour.print writes, is drained so the child can't block on
        // a full pipe.
        game.BeginErrorReadLine();
        game.StandardInput.Write(string.Join("\n", lines) + "\n");
        // Closing input ends Main's ReadLine loop, so the game exits and ReadToEnd returns.
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output.Split("== ", StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void Job1_WalkMovesWithinMinMaxFacingTheWay()
    {
        // 20 frames right give x=2, and 5 left give 1.5. 400 more left would reach -38.5 but stop
        // at the min of -20. The idle state shows only after a frame with no keys.
        string[] s = Play("Level1_street", "D x20", "A x5", "A x400", "wait 1");
        Assert.Contains("Player x=2 [characterWalkFemale]", s[1]);
        Assert.Contains("Player x=1.5 facing left [characterWalkFemale]", s[2]);
        Assert.Contains("Player x=-20 facing left [characterIdleFemale]", s[4]);
    }

    [Fact]
    public void Job2_SwitchKeepsEachFormsTalkAndWaitsBeforeWalking()
    {
        // D x30 then A x70 takes the player from the Bouncer at 3 to the Switch at -4. D x30 right
        // after W leaves the player at -4, still turning. Only after wait 30 does D x70 walk back
        // to 3.
        string[] s = Play("Level1_street", "D x30", "E", "A x70", "W", "D x30", "wait 30", "D x70", "E", "A x70", "W", "wait 60", "D x70", "E", "E");
        Assert.Contains("Bouncer: Ladies first. Are you on the list?", s[2]);
        Assert.Contains("Player x=-4 facing left [characterTransitionToMale]", s[5]);
        Assert.Contains("Player x=3 [characterWalkMale]", s[7]);
        Assert.Contains("Bouncer: No more men tonight.\"", s[8]);
        Assert.Contains("[characterTransitionToFemale]", s[10]);
        Assert.DoesNotContain("Canvas", s[13]); // this E closes the box of the male's ended talk
        Assert.Contains("You: Sure I am.", s[14]);

        string[] boss = Play("Level1_boss", "W");
        Assert.Contains("Canvas", boss[0]);
        Assert.DoesNotContain("Canvas", boss[1]);
        Assert.Contains("[characterTransitionToMale]", boss[1]);
    }

    [Fact]
    public void Job3_TalkShowsTheLinesWithoutMarkersAndCloses()
    {
        // A x20 leaves the Bouncer at x=1, which closes the box, and E there opens nothing. After
        // D x20 back to 3, E brings the replies.
        string[] s = Play("Level1_street", "D x30", "E", "A x20", "E", "D x20", "E", "click Option1", "E");
        Assert.Contains("Text x=0 \"Bouncer: Ladies first. Are you on the list?\"", s[2]);
        Assert.DoesNotContain("Canvas", s[3]);
        Assert.DoesNotContain("Canvas", s[4]);
        Assert.Contains("\"You: Sure I am.\"", s[6]);
        Assert.Contains("\"You: What list?\"", s[6]);
        Assert.Contains("\"Bouncer: Then come in.\"", s[7]);
        Assert.DoesNotContain("Canvas", s[8]);
    }

    [Fact]
    public void Job4_ReplyGoesOnFromItAndAnEmptyButtonDoesNothing()
    {
        // The Bouncer has two replies, so Option3's Text stays empty and clicking it leaves the
        // screen unchanged; Option2 is "What list?".
        string[] s = Play("Level1_street", "D x30", "E", "E", "click Option3", "click Option2");
        Assert.Equal(s[3], s[4]);
        Assert.Contains("\"Bouncer: Not through this door, then.\"", s[5]);
    }

    [Fact]
    public void Job5_LosingTheTalkLetsTheFemaleInThroughTheWindow()
    {
        // After the lost talk, D x80 goes from 3 to the window at 11. The screen printed for W
        // still shows the street, so wait 1 is needed to show the club.
        string[] s = Play("Level1_street", "D x30", "E", "E", "click Option2", "E", "D x80", "W", "wait 1");
        Assert.StartsWith("Level1_club\n", s[8]);
    }

    [Fact]
    public void FrontDoorOnlyForTheFemaleAfterWinningAndOnlyAtTheDoor()
    {
        // The Bouncer is at 3 and the door at 7, so D x40 from 3 reaches the door and D x20 steps
        // 2 past it. The male walks from the Switch at -4 to 7 with D x110 and back with A x110.
        string[] s = Play("Level1_street",
            "D x70", "W", "wait 1",                                // before the talk
            "A x40", "E", "E", "click Option1", "E",               // won
            "D x40", "D x20", "W", "wait 1",                       // walked away from the door
            "A x130", "W", "wait 60", "D x110", "W", "wait 1",     // as male
            "A x110", "W", "wait 60", "D x110", "W", "wait 1");
        Assert.StartsWith("Level1_street\n", s[23]);
        Assert.StartsWith("Level1_club\n", s[24]);
    }

    [Fact]
    public void Job6_LiftKeepsTheFormAndTheClubsX()
    {
        // A x40 reaches the Switch at -4 and D x120 the lift at 8. The lift takes the male to the
        // bar at the same x=8, and then back.
        string[] s = Play("Level1_club", "A x40", "W", "wait 60", "D x120", "W", "D x80", "W", "wait 1");
        Assert.StartsWith("Level1_bar\n", s[6]);
        Assert.Contains("Player x=8 [characterWalkMale]", s[6]);
        Assert.StartsWith("Level1_club\n", s[8]);
        Assert.Contains("Player x=8 [characterIdleMale]", s[8]);
    }

    [Theory]
    [InlineData("Level1_boss", "A x70;E;E;click Option1;E")]
    [InlineData("Level1_club 1", "A x70;E;E;click Option2;E")]
    [InlineData("Level1_bar 1", "A x40;W;wait 60;A x30;E;E")]
    public void TalkMarkersSetTheLiftsTarget(string target, string talk)
    {
        // Each talk ends at the Barman's x=-7: A x70 from 0, or A x30 from the Switch after
        // changing form. D x150 then reaches the lift at 8, and the last screen shows the lift's
        // target.
        string[] s = Play("Level1_bar", talk.Split(';').Concat(new[] { "D x150", "W", "wait 1" }).ToArray());
        Assert.StartsWith(target + "\n", s[^1]);
    }

    [Fact]
    public void Job7_CrowdStopsTheFemaleUntilSheStepsBackAndLetsTheMaleThrough()
    {
        // The crowd at 4 first touches her at x=3.1, less than 1 away, and she stays there; A x2
        // then D x5 bring her back to 3.1. A x72 ends at -4.1, by the Switch, and once she has
        // turned male, D x100 goes through to 5.9.
        string[] s = Play("Level1_club", "D x40", "A x2", "D x5", "A x72", "W", "wait 60", "D x100");
        Assert.Contains("Player x=3.1 [", s[1]);
        Assert.Contains("Player x=3.1 [", s[3]);
        Assert.Contains("Player x=5.9 [characterWalkMale]", s[7]);

        string[] fromTheRight = Play("Level1_bar", "D x80", "W", "D x80", "W", "A x40", "D x2", "A x5");
        Assert.Contains("Player x=5 facing left [characterIdleFemale]", fromTheRight[5]);
        Assert.Contains("Player x=5 facing left [characterIdleFemale]", fromTheRight[7]);
    }

    [Fact]
    public void Job8_BossFight()
    {
        // With no keys held, the female loses within 3640 frames, and every clone still printed
        // then has x above -60. The male walks to the Pimp at 14, and E wins.
        string[] female = Play("Level1_boss", "wait 240", "wait 3400");
        Assert.Contains("GameTime x=0 \"1:60\"", female[0]);
        Assert.Contains("GameTime x=0 \"0:56\"", female[1]);
        Assert.Contains("Player x=-10 ", female[1]);
        Assert.DoesNotContain("(Clone)", female[1]);
        Assert.DoesNotContain("lose", female[1]);
        Assert.Contains("lose", female[2]);
        string[] thrown = female[2].Split('\n').Where(l => l.Contains("(Clone) x=")).ToArray();
        Assert.NotEmpty(thrown);
        Assert.All(thrown, l => Assert.True(float.Parse(l.Split("x=")[1]) > -60));

        string[] male = Play("Level1_boss", "W", "wait 60", "D x140", "E");
        Assert.Contains("Lipstick(Clone)", male[3]);
        Assert.Contains("Player x=14 ", male[3]);
        Assert.DoesNotContain("win", male[3]);
        Assert.Contains("win", male[4]);
    }

    [Fact]
    public void Job9_GameOverButtonsRetryAndGoToTheMenu()
    {
        // A click needs no wait 1: Main steps once after Invoke, so s[2] already shows the
        // reloaded boss scene.
        string[] s = Play("Level1_boss", "wait 3600", "click Retry", "wait 3600", "click Menu");
        Assert.StartsWith("Level1_boss\n", s[2]);
        Assert.DoesNotContain("lose", s[2]);
        Assert.StartsWith("Menu\n", s[4]);
    }

    [Fact]
    public void Job10_IntroStartsTheFirstLevelOnE()
    {
        // The E line only requests the load, so the street first shows after wait 1, in s[2].
        string[] s = Play("Menu", "E", "wait 1");
        Assert.Contains("Intro", s[0]);
        Assert.StartsWith("Level1_street\n", s[2]);
    }

    [Fact]
    public void Job11_CameraFollowsThePlayerWithinItsRange()
    {
        // The newline after x=5 rules out 5.x. D x300 takes the player to its max of 30 and the
        // camera to its max of 20.
        string[] s = Play("Level1_street", "D x50", "D x300");
        Assert.Contains("Main Camera x=5\n", s[1]);
        Assert.Contains("Main Camera x=20\n", s[2]);
        Assert.Contains("Player x=30 ", s[2]);
    }

    [Fact]
    public void Job12_MissionLogShowsOnItsButton()
    {
        string[] s = Play("Level1_street", "click Missions");
        Assert.DoesNotContain("MissionLog", s[0]);
        Assert.Contains("MissionLog", s[1]);
    }

    [Fact]
    public void DialogueFollowsTheFormAndTheTalkAndEndSwitchesTheNpcOff()
    {
        GameObject npc = new GameObject("npc");
        BoxCollider2D collider = npc.AddComponent<BoxCollider2D>();
        DialogueHandler handler = npc.AddComponent<DialogueHandler>();
        DialogueHandler.Dialogue Line(int id, bool male, string text, int after) =>
            new DialogueHandler.Dialogue { dialogue_id = id, availableAsMale = male, dialogue = text, comesAfter = new List<int> { after } };
        handler.dialogueList = new List<DialogueHandler.Dialogue> { Line(1, false, "a", 0), Line(2, true, "b", 0), Line(3, false, "c", 1), Line(4, false, "any", -1) };
        string[] After(bool male, int id) => handler.getAvailableDialogue(male, new List<DialogueHandler.Dialogue> { Line(id, male, null, 0) }).Select(d => d.dialogue).ToArray();

        Assert.Equal(new[] { "a", "any" }, After(false, 0));
        Assert.Equal(new[] { "b" }, After(true, 0));
        Assert.Equal(new[] { "c", "any" }, After(false, 1));
        Assert.True(collider.enabled);
        handler.dialogueList.Add(Line(5, false, "<<END>>", 3));
        After(false, 3);
        Assert.False(collider.enabled);
    }
}
