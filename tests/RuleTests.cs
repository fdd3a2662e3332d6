using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the jobs rest on, each case played through the Player.</summary>
public class RuleTests
{
    // KostkaScript snap: below ROTATION_SENSITIVITY no turn; a short single swipe over-snaps to a
    // quarter; a long drag snaps to the nearest quarter (three here, seen as 90 the other way).
    [Theory]
    [InlineData("drag 672 273 702 273", "(0.0, 0.0, 0.0)")]
    [InlineData("drag 672 273 772 273", "(0.0, 270.0, 0.0)")]
    [InlineData("drag 672 273 1200 273 30", "(0.0, 90.0, 0.0)")]
    public void KostkaSnap_DragLengthGivesSnapAngle(string drag, string rotation)
    {
        Play p = new Play(2);
        Assert.Contains("cube 0 Kostka rotation " + rotation, p.Do("wait 3;" + drag + ";wait 1;state"));
    }

    // Level "2a": KostkaA's turn about y is stopped by its siblings, its turn about z is free; the
    // outer cube turns on its own round its pivot; level "3a": the RotatorButton turns its cube.
    [Theory]
    [InlineData(3, "drag 545 312 445 312", "cube 1 KostkaA rotation (0.0, 0.0, 0.0)")]
    [InlineData(3, "drag 576 367 676 367", "cube 1 KostkaA rotation (0.0, 0.0, 270.0)")]
    [InlineData(3, "drag 831 572 931 572", "cube 5 KostkaOuter rotation (0.0, 0.0, 270.0)")]
    [InlineData(4, "click 417 534", "cube 1 KostkaRotator rotation (0.0, 90.0, 0.0)")]
    public void KostkaTurn_LimitedBySiblingsOuterAndRotator(int scene, string input, string expected)
    {
        Play p = new Play(scene);
        string s = p.Do("wait 3;" + input + ";wait 1;state");
        Assert.Contains(expected, s);
        Assert.Contains("cube 0 " + (scene == 3 ? "SuperParent" : "Kostka") + " rotation (0.0, 0.0, 0.0)", s);
    }

    // SideScript bands: the same 50-degree swipe (in viewport units) turns about z on the X_BACK
    // wall and about y on the Z_BACK wall; on the top wall each quadrant has its axis.
    [Theory]
    [InlineData("drag 545 305 645 372", "(0.0, 0.0, 270.0)")]
    [InlineData("drag 672 273 772 340", "(0.0, 270.0, 0.0)")]
    [InlineData("drag 640 406 740 473", "(0.0, 0.0, 270.0)")]
    [InlineData("drag 640 406 540 473", "(90.0, 0.0, 0.0)")]
    public void SideSwipe_AngleBandPerWallPicksAxis(string drag, string rotation)
    {
        Play p = new Play(2);
        Assert.Contains("cube 0 Kostka rotation " + rotation, p.Do("wait 3;" + drag + ";wait 1;state"));
    }

    // PairConnectorScript: a straight pair joins side by side (also under the switch behaviour of
    // "6a", both seen by the camera); a corner needs its corner bar too; a sign with no partner
    // stays open, and then the level is not finished though every klocek is placed.
    [Theory]
    [InlineData(7, false, "704 428", "yes")]
    [InlineData(2, true, "704 428", "no")]
    [InlineData(2, false, "640 460", "no")]
    public void PairConnector_ConnectsOnlyMatchingPlacement(int scene, bool corner, string target, string solved)
    {
        Play p = new Play(scene);
        p.Do("wait 3");
        foreach (PairConnectorScript c in Object.FindObjectsOfType<PairConnectorScript>()) c.isCorner = corner;
        string s = p.Do("drag 1013 556 608 422;wait 1;drag 1045 540 " + target + ";wait 1;state");
        Assert.Contains("connector 0 PairConnector SPHERE" + (corner ? " corner" : "") + " solved " + solved, s);
        Assert.Contains("group 1 NadKlocek on side", s);
        if (solved == "no") Assert.StartsWith("scene " + scene, p.Do("wait 5;state"));
    }

    // SignPillarScript on a side (level "3a"): a klocek SPHERE sign next to the cube's SPHERE sign
    // pairs; once a turn brings the cube's CUBE sign on top, the same klocek is denied.
    [Theory]
    [InlineData("", "group 0 NadKlocek on side 8", "PILLAR_SIGN_PAIR")]
    [InlineData("drag 545 305 645 372;wait 1;", "group 0 NadKlocek tray page 0", "KLOCEK_DENY_MOVE")]
    public void SignPillar_MismatchedSignDeniesPlacement(string turn, string place, string sound)
    {
        Play p = new Play(4);
        string s = p.Do("wait 3;" + turn + "drag 1045 540 640 396;wait 1;state");
        Assert.Contains(place, s);
        Assert.Contains(sound, s);
    }

    // StagingContainer.SwitchPage cycles through the pages and skips a cleared one.
    [Theory]
    [InlineData(false, 1, 1)]
    [InlineData(false, 2, 0)]
    [InlineData(true, 1, 1)]
    public void StagingPages_SwitchSkipsClearedPage(bool clearFirstPage, int switches, int page)
    {
        Play p = new Play(2);
        p.Do(clearFirstPage ? "wait 3;drag 1013 556 608 422;wait 1" : "wait 3");
        for (int i = 0; i < switches; i++) StagingContainer.Get().SwitchPage();
        Assert.Contains("tray page " + page + "\n", p.Do("wait 1;state").Replace("\r", ""));
    }

    // The intro's end brings the staging switch in, except on a level with a single page ("2a").
    [Fact]
    public void StagingSwitch_StaysHiddenOnSinglePageLevel()
    {
        Assert.Contains("button StagingSwitchButton interactable no alpha 0.00", new Play(3).Do("wait 3;state"));
    }

    // GameManagerScript: solving stores buildIndex - 1 as level_progress only when higher,
    // unlocks the achievements of "71a" and "83a", and after the last level loads "1a".
    [Theory]
    [InlineData(2, 10, "scene 3 2a", 10, "none")]
    [InlineData(15, 0, "scene 16 83a", 14, "THANKS_FOR_PLAYING")]
    [InlineData(16, 0, "scene 2 1a", 15, "BONUS")]
    public void Solve_ProgressAchievementsAndNextLevel(int scene, int progress, string next, int saved, string achievement)
    {
        Play p = new Play(scene);
        FileBasedPrefs.SetInt("level_progress", progress);
        string s = p.Do("wait 3;drag 1013 556 608 422;wait 1;drag 1045 540 704 428;wait 5;state");
        Assert.StartsWith(next, s);
        Assert.Contains("level_progress=" + saved + " ", s);
        Assert.Contains("achievements: " + achievement, s);
    }

    // The menu's level buttons as the code enables them: next when level_progress > build index;
    // previous when build index - 1 > 0 (so already on "1a", build 2); restart above index 5.
    [Theory]
    [InlineData(2, 2, "no", "yes", "no")]
    [InlineData(2, 3, "yes", "yes", "no")]
    [InlineData(5, 0, "no", "yes", "no")]
    [InlineData(6, 0, "no", "yes", "yes")]
    public void MenuButtons_EnabledByProgressAndIndex(int scene, int progress, string next, string previous, string restart)
    {
        Play p = new Play(scene);
        FileBasedPrefs.SetInt("level_progress", progress);
        string s = p.Do("wait 3;key Escape;wait 1;state");
        Assert.Contains("button NextLevelButton interactable " + next, s);
        Assert.Contains("button PreviousLevelButton interactable " + previous, s);
        Assert.Contains("button RestartButton interactable " + restart, s);
    }

    // RateAppScript: slots 1 and 2 ask once; slot 3 only from level_progress 90 on.
    [Theory]
    [InlineData(1, 0, "RATE_APP_SHOW_1=1")]
    [InlineData(3, 50, "RATE_APP_SHOW_3=0")]
    [InlineData(3, 90, "RATE_APP_SHOW_3=1")]
    public void RateApp_SlotSavedWhenAsked(int slot, int progress, string saved)
    {
        Play p = new Play(2);
        FileBasedPrefs.SetInt("level_progress", progress);
        Play.Find<RateAppScript>().showNumber = slot;
        Assert.Contains(saved, p.Do("button RateButton;state"));
    }

    [Theory]
    [InlineData(0.9999f, 1, 1f)]
    [InlineData(-0.0001f, 1, 0f)]
    [InlineData(-0.25f, 1, -0.3f)]
    public void MathHelper_RoundLandsExactlyOnDecimal(float value, int digits, float expected)
    {
        float r = MathHelper.Round(value, digits);
        Assert.True(r == expected && !float.IsNegative(r) == (expected >= 0f), r.ToString("R"));
    }
}
