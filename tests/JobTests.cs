/*
 * Plays each job of the game as an xUnit test. Every test starts a Play session on a build index,
 * feeds it ';'-separated commands (waits, drags, clicks, keys, menu buttons) through Play.Do, and
 * checks the text that the "state" command prints. Some tests also reach live objects through
 * Play.Find or Object.FindObjectsOfType, to read or change them between commands. Most tests begin
 * with "wait 3": J03 shows that input is still locked three frames in and unlocked after that
 * wait. J13 passes one session's data folder to a second session, so saved settings carry over.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test per job of shared/jobs.md, played through the Player as a player plays it.</summary>
public class JobTests
{
    // Level "1a" (build 2): a 2x2x2 cube; a domino (tray page 0) and a single klocek (page 1) whose
    // SPHERE connectors meet when the domino lies on top cells 8/10 and the single on cell 9.
    const string Domino = "wait 3;drag 1013 556 608 422;wait 1", Single = "drag 1045 540 704 428";

    [Fact]
    public void J01_Launch_GoesFromBootstrapThroughLogoToFirstLevel()
    {
        // Build 0 moves on by itself: the first state already reports the logo scene at build 1,
        // and after 12 seconds build 2 ("1a") is loaded.
        Play p = new Play(0);
        Assert.StartsWith("scene 1 logo", p.State());
        string s = p.Do("wait 12;state");
        Assert.StartsWith("scene 2 1a", s);
        // The pattern needs a first digit from 1 to 9, so a value of 0 fails.
        Assert.Matches(@"ANDROID_FPS_MAX=[1-9]", s);
    }

    [Fact]
    public void J02_OpenLevelDirectly_ReturnsThroughSceneZero()
    {
        Play p = new Play(4);
        // Started straight on build 4 ("3a"), the session still ends on that level, yet a
        // BootstrapScript now exists and last_level=4 has been stored.
        string s = p.Do("wait 3;state");
        Assert.StartsWith("scene 4 3a", s);
        Assert.NotNull(Play.Find<BootstrapScript>());
        Assert.Contains("last_level=4", s);
    }

    [Fact]
    public void J03_LevelStart_IntroLocksInputThenSetsUpLevel()
    {
        Play p = new Play(2);
        Assert.Contains("input locked): yes", p.Do("frames 3;state"));
        // This drag comes while input is still locked, so the cube's rotation stays at zero.
        Assert.Contains("cube 0 Kostka rotation (0.0, 0.0, 0.0)", p.Do("drag 672 273 772 273;frames 30;state"));
        string s = p.Do("wait 3;state");
        Assert.Contains("input locked): no", s);
        Assert.Contains("cube 0 Kostka rotation (0.0, 0.0, 0.0)", s);
        Assert.Contains("revert button hidden", s);
        Assert.Contains("connector 0 PairConnector SPHERE solved no", s);
        Assert.Contains("button MenuButton interactable yes", s);
    }

    [Fact]
    public void J04_DragOnSide_TurnsCubeQuarterTurnAndUpdatesFacings()
    {
        Play p = new Play(2);
        // A 100-pixel drag to the right on this side turns the cube about y, reported as 270
        // rather than -90. The facings of sides 0 and 16 change with it.
        string s = p.Do("wait 3;drag 672 273 772 273;wait 1;state");
        Assert.Contains("cube 0 Kostka rotation (0.0, 270.0, 0.0)", s);
        Assert.Contains("side 0 Side facing Z_BACK", s);
        Assert.Contains("side 16 Side facing BEHIND", s);
        Assert.Contains("ROTATE", s);
        // A slow drag released back on its first touch point still snaps a quarter turn its way.
        p = new Play(2);
        p.Do("wait 3;move 672 273;down;frames 1");
        // Moves one pixel per frame, 68 pixels out to x=740, then back to x=672, so the pointer is
        // released where it first touched.
        for (int x = 673; x <= 740; x++) p.Do("move " + x + " 273;frames 1");
        for (int x = 739; x >= 672; x--) p.Do("move " + x + " 273;frames 1");
        Assert.Contains("cube 0 Kostka rotation (0.0, 270.0, 0.0)", p.Do("up;wait 1;state"));
    }

    [Fact]
    public void J05_TapSide_LiftsItsKlockiAndShowsRevertButton()
    {
        // Level "5a" (build 6): a group docked on a side of the tray's current page lifts when tapped.
        Play p = new Play(6);
        // The first drag docks the group at 640,534. The click at that same point taps it.
        string s = p.Do("wait 3;drag 1045 495 640 534 20;wait 1;click 640 534;wait 1;state");
        Assert.Contains("lifted", s);
        Assert.Contains("revert button visible", s);
        // A click at another point hides the revert button again.
        Assert.Contains("revert button hidden", p.Do("click 200 650;wait 1;state"));
    }

    [Fact]
    public void J06_GroupDocksOnFacingSide_AndReturnsToTrayFromOccupiedSide()
    {
        Play p = new Play(2);
        // The domino lies on side 8 (Y_FRONT) and plays the ON_TARGET sound.
        string s = p.Do(Domino + ";state");
        Assert.Contains("group 0 NadKlocek on side 8 Side (Y_FRONT)", s);
        Assert.Contains("ON_TARGET", s);
        // The single is dropped at 640,396, on the side the domino already holds, so it stays on
        // tray page 1.
        s = p.Do("drag 1045 540 640 396;wait 1;state");
        Assert.Contains("group 1 NadKlocek tray page 1 at", s);
    }

    [Fact]
    public void J07_CKeyOnTrailerLevel_RevertsPlacedKlocki()
    {
        // Build 7 is "6a", the level J12 reloads. The C key only acts there, and it sends the
        // placed domino back to tray page 0.
        Play p = new Play(7);
        Assert.Contains("group 0 NadKlocek on side 8", p.Do(Domino + ";state"));
        Assert.Contains("group 0 NadKlocek tray page 0", p.Do("key C;wait 2;state"));
    }

    [Fact]
    public void J08_MatchingSignsSideBySide_Connect()
    {
        Play p = new Play(2);
        // The single's target 704,428 puts its SPHERE connector beside the domino's, so both
        // connectors report solved.
        string s = p.Do(Domino + ";" + Single + ";wait 1;state");
        Assert.Contains("connector 0 PairConnector SPHERE solved yes", s);
        Assert.Contains("connector 1 PairConnector SPHERE solved yes", s);
        Assert.Contains("PAIR_CONNECTORS_SFX_2", s);
    }

    [Fact]
    public void J09_TurnBringingMismatchedSignsTogether_PushesCloneAside()
    {
        // Level "2a": KostkaA's SPHERE sign on top meets KostkaB's CUBE sign when A turns 270 about x.
        Play p = new Play(3);
        p.Do("wait 3");
        // The count is taken before the turn, so a rise afterwards shows that a clone was made.
        int signs = Object.FindObjectsOfType<SignPillarScript>().Length;
        string s = p.Do("drag 576 367 676 317;wait 1;state");
        Assert.Contains("cube 1 KostkaA rotation (270.0, 0.0, 0.0)", s);
        Assert.Contains("LIFT_DOWN", s);
        Assert.True(Object.FindObjectsOfType<SignPillarScript>().Length > signs);
    }

    [Fact]
    public void J10_LastPlacementSolvingConnectors_CompletesAndLoadsNextLevel()
    {
        Play p = new Play(2);
        // The wait of 5 seconds covers the victory and the scene load. level_progress becomes 1,
        // that is build index 2 minus one.
        string s = p.Do(Domino + ";" + Single + ";wait 5;state");
        Assert.StartsWith("scene 3 2a", s);
        Assert.Contains("profile: 1a completed, 2a unlocked", s);
        Assert.Contains("level_progress=1", s);
        Assert.Contains("ANIMATE_LEVEL_VICTORY", s);
    }

    [Fact]
    public void J11_Escape_OpensMenuAndBlocksSceneInput()
    {
        Play p = new Play(7);
        string s = p.Do("wait 3;key Escape;wait 1;state");
        Assert.Contains("menu open", s);
        foreach (string b in new[] { "MuteButton", "MuteButtonMusic", "BatterySaverButton", "RestartButton", "ExitButton", "PreviousLevelButton" })
            Assert.Contains("button " + b + " interactable yes", s);
        // While the menu is open the same drag that turns the cube in J04 leaves it at zero.
        Assert.Contains("cube 0 Kostka rotation (0.0, 0.0, 0.0)", p.Do("drag 672 273 772 273;wait 1;state"));
        s = p.Do("key Escape;wait 1;state");
        Assert.Contains("menu closed", s);
        // Once the menu closes, its buttons are both non-interactable and fully transparent (alpha
        // 0.00).
        Assert.Contains("button ExitButton interactable no alpha 0.00", s);
    }

    [Theory]
    [InlineData("key Escape;wait 1;button PreviousLevelButton", "scene 6 5a")]
    [InlineData("key Escape;wait 1;button RestartButton", "scene 7 6a")]
    [InlineData("key N", "scene 8 7a")]
    [InlineData("key P", "scene 6 5a")]
    public void J12_LevelButtonsAndKeys_ChangeOrReloadLevel(string input, string scene)
    {
        Play p = new Play(7);
        // The cube is turned first so that a zero rotation afterwards proves the scene was freshly
        // loaded, even when Restart loads the same build 7.
        p.Do("wait 3;drag 672 273 772 273;wait 1");
        string s = p.Do(input + ";wait 3;state");
        Assert.StartsWith(scene, s);
        // Only the first cube's name is left open (\S+), so the rotation check works on any of the
        // expected levels.
        Assert.Matches(@"cube 0 \S+ rotation \(0.0, 0.0, 0.0\)", s);
    }

    [Fact]
    public void J12_ExitButton_StopsThePlayer()
    {
        Play p = new Play(7);
        p.Do("wait 3;key Escape;wait 1;button ExitButton");
        // The Exit button only sets EngineHost.QuitRequested. No scene change is checked.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void J13_MuteAndSaverButtons_KeptAcrossRunsAndApplied()
    {
        Play p = new Play(2);
        // The three buttons are toggled once each. The battery saver button then shows at alpha
        // 0.40.
        string s = p.Do("wait 3;key Escape;wait 1;button MuteButton;button MuteButtonMusic;button BatterySaverButton;wait 1;state");
        Assert.Contains("button BatterySaverButton interactable yes alpha 0.40", s);
        // Reusing p.Data makes the new session read the preferences the first one saved.
        p = new Play(2, p.Data);
        s = p.Do("wait 3;state");
        Assert.Contains("battery saver on bloom off lights on: DirectionalLight main light 0.90", s);
        Assert.Contains("mute_state=1 mute_state_music=1 battery_save_state=1", s);
        Assert.True(DarkTonic.MasterAudio.MasterAudio.PlaylistsMuted);
        // With sound muted, the state lists no sounds at all.
        Assert.Contains("sounds: none", s);
    }

    [Fact]
    public void J14_SwitchButtonFlipsPage_ClearedPageMovesOnToNextWithKlocki()
    {
        Play p = new Play(2);
        // At start page 1 is hidden and group 1 waits on it.
        Assert.Contains("group 1 NadKlocek tray page 1 (hidden)", p.Do("wait 3;state"));
        // Carriage returns are dropped and "\n" is matched, so only a line that is exactly "tray
        // page 1" passes, not a longer group line.
        Assert.Contains("tray page 1\n", p.Do("button StagingSwitchButton;wait 1;state").Replace("\r", ""));
        // The second switch returns to page 0. Placing the domino then clears that page, and the
        // tray moves on to page 1 by itself.
        string s = p.Do("button StagingSwitchButton;wait 1;" + Domino + ";state");
        Assert.Contains("tray page 1", s);
        Assert.Contains("group 1 NadKlocek tray page 1 at (1045, 540)", s);
    }

    [Fact]
    public void J15_AfterSevenSeconds_FingerHintAppears()
    {
        // Level "5a" (build 6) starts with a klocek docked on a side, which the hint points at.
        Play p = new Play(6);
        // With 3 seconds gone the hint is still at alpha 0. After 4.8 seconds more, 7.8 in all, it
        // has begun to show.
        Assert.Contains("finger FingerTutorial alpha 0.00", p.Do("wait 3;state"));
        Assert.DoesNotContain("finger FingerTutorial alpha 0.00", p.Do("wait 4.8;state"));
        // FingerTutorialX's hint, started by the revert button, stays hidden once the button hides.
        p = new Play(6);
        // The revert button shows at the tap and is hidden 0.3 seconds later, before its hint can
        // stay up.
        p.Do("wait 3;drag 1045 495 640 534 20;wait 1;click 640 534;wait 0.3;click 200 650");
        Assert.Contains("finger FingerTutorialX alpha 0.00", p.Do("wait 0.5;state"));
    }

    [Fact]
    public void J16_DragOnMovableCubeSide_SlidesItByWholeUnitUntilAnotherCube()
    {
        Play p = new Play(5);
        p.Do("wait 3");
        // Takes the first cube with isMovable set, and keeps its start position to compare
        // against.
        KostkaScript cube = Object.FindObjectsOfType<KostkaScript>().First(k => k.isMovable);
        Vector3 start = cube.transform.position;
        // Down onto the base below is blocked; along -z it slides off the base and its trails end.
        p.Do("drag 640 484 640 380 20;wait 1");
        Assert.Equal(start, cube.transform.position);
        string s = p.Do("drag 672 429 772 479 20;wait 1;state");
        // The slide is checked to three decimals, so it must end one unit from the start.
        Assert.Equal(1f, (cube.transform.position - start).magnitude, 3);
        Assert.Contains("trails on: 0 of 2", s);
    }

    [Fact]
    public void J17_FpsCounter_ShowsFpsAndLevel()
    {
        // Build 4 is level "3a", so the HUD shows lvl: 3 and an FPS value with two decimals.
        Assert.Matches(new Regex(@"text NewHUDFPS: \d+\.\d\d FPS lvl: 3"), new Play(4).Do("wait 3;state"));
    }

    [Fact]
    public void J18_RatePrompt_SlotSavedAndTestShowsResult()
    {
        Play p = new Play(2);
        // No wait is needed here because both buttons are pressed through the Player rather than
        // by pointer.
        string s = p.Do("wait 3;button RateButton;button RateTestButton;state");
        Assert.Contains("RATE_APP_SHOW_1=1", s);
        Assert.Contains("text InfoText: Result: True", s);
        // The preferences file in the session's data folder holds the key and value separated by a
        // tab.
        Assert.Contains("RATE_APP_SHOW_1\t1", File.ReadAllText(Path.Combine(p.Data, "filebasedprefs.txt")));
    }

    [Fact]
    public void J19_XKey_PlaysLevelFinishAnimation()
    {
        Play p = new Play(2);
        // After 0.6 seconds the finish animation's sound has played, while scene 2 is still
        // loaded.
        string s = p.Do("wait 3;key X;wait 0.6;state");
        Assert.Contains("ANIMATE_LEVEL_OUT_2", s);
        Assert.StartsWith("scene 2 1a", s);
    }

    [Fact]
    public void J20_EffectsDemo_ZAndXKeysSwapTheNamedEffect()
    {
        Play p = new Play(18);
        // From effect 1, Z steps back to 100 and X steps forward to 1 again.
        Assert.Contains("EffectName: 1:FireBall", p.Do("wait 1;state"));
        Assert.Contains("EffectName: 100:PoisonTornado", p.Do("key Z;wait 1;state"));
        Assert.Contains("EffectName: 1:FireBall", p.Do("key X;wait 1;state"));
        // Exactly one csDestroyEffect is left after the swaps.
        Assert.Single(Object.FindObjectsOfType<csDestroyEffect>());
        // With fewer than 100 effects set up, Z and X wrap round the ones there are.
        csShowAllEffect demo = Play.Find<csShowAllEffect>();
        // Both arrays are cut to three entries, so Z from effect 1 now lands on 3.
        demo.Effect = demo.Effect.Take(3).ToArray();
        demo.EffectNames = demo.EffectNames.Take(3).ToArray();
        Assert.Contains("EffectName: 3:", p.Do("key Z;wait 1;state"));
        Assert.Contains("EffectName: 1:FireBall", p.Do("key X;wait 1;state"));
    }

    [Fact]
    public void J21_LightsPreset_SaveThenLoadRestoresLights()
    {
        new Play(2).Do("wait 1");
        Light sun = Play.Find<DirectionalLightMain>().GetComponent<Light>();
        // Changes the light, saves, changes it back and loads. Both values must then return to 0.3
        // and red.
        sun.intensity = 0.3f;
        sun.color = Color.red;
        Play.Find<AssetsHolder>().SaveLightsData();
        sun.intensity = 1f;
        sun.color = Color.white;
        Play.Find<AssetsHolder>().LoadLightsData();
        Assert.Equal(0.3f, sun.intensity);
        Assert.Equal(Color.red, sun.color);
        // The editor helper that hides an edge's mesh leaves the edge and its collider active.
        new Play(4).Do("wait 1");
        KostkaEdgeScript edge = Play.Find<KostkaEdgeScript>();
        edge.CallChangeMeshToInvisibleInEditor();
        Assert.False(edge.GetComponent<MeshRenderer>().enabled);
        Assert.True(edge.gameObject.activeInHierarchy);
    }
}
