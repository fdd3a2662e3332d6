/*
 * Writes a plain-text snapshot of the running scene to a TextWriter. Print finds each kind of game
 * object with FindObjectOfType or FindObjectsOfType and writes one line per item it finds. It then
 * writes the prefs, the MadLevel profile, the sounds played and the newly unlocked achievements.
 * Sounds and achievements are reported only once: Print clears MasterAudio.PlayedSounds and counts
 * the achievements already printed in achievementsPrinted. Reset clears both and is called before
 * the first scene loads. Positions go through Camera.main to screen pixels, and numbers use the
 * invariant culture, so the output is the same on every locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;

/// <summary>
/// The `state` print: what a player would see of the running scene, the prefs the game keeps,
/// and the sounds and achievements since the last print.
/// </summary>
public static class State
{
    /// <summary>
    /// Read through PlayerPrefs and printed as 0 when missing.
    /// </summary>
    static readonly string[] PlayerPrefKeys = { "mute_state", "mute_state_music", "battery_save_state", "ANDROID_FPS_MAX", "ANDROID_FPS_MIN" };
    /// <summary>
    /// Read through FileBasedPrefs and also printed as 0 when missing.
    /// </summary>
    static readonly string[] FilePrefKeys = { "level_progress", "last_level", "RATE_APP_SHOW_1", "RATE_APP_SHOW_2", "RATE_APP_SHOW_3" };

    /// <summary>
    /// How many entries of SteamUserStats.UnlockedAchievements have already been printed.
    /// </summary>
    static int achievementsPrinted;

    public static void Reset()
    {
        achievementsPrinted = 0;
        MasterAudio.PlayedSounds.Clear();
    }

    /// <summary>
    /// The invariant culture always gives a '.' decimal point; the default format has one decimal
    /// place.
    /// </summary>
    static string F(float v, string format = "F1") => v.ToString(format, CultureInfo.InvariantCulture);

    static string Euler(Vector3 e)
    {
        // Rounds to tenths and prints 360 and 0 (including −0) as 0; for example, 359.96 rounds to
        // 360.0 and prints as 0.0.
        float A(float a) { a = Mathf.Round(a * 10f) / 10f; return a >= 360f || a == 0f ? 0f : a; }
        return "(" + F(A(e.x)) + ", " + F(A(e.y)) + ", " + F(A(e.z)) + ")";
    }

    static string Screen(Vector3 world)
    {
        Camera cam = Camera.main;
        if (cam == null) return "(no camera)";
        Vector3 p = cam.WorldToScreenPoint(world);
        // Whole pixels; only x and y are printed, and the depth from the camera is dropped.
        return "(" + F(p.x, "F0") + ", " + F(p.y, "F0") + ")";
    }

    static string YesNo(bool b) => b ? "yes" : "no";

    public static void Print(TextWriter o)
    {
        Scene scene = SceneManager.GetActiveScene();
        o.WriteLine("scene " + scene.buildIndex + " " + scene.name);

        Camera cam = Camera.main;
        BloomControl bloom = cam != null ? cam.GetComponent<BloomControl>() : null;
        // The bloom intensity is added only when the camera has a BloomControl with a profile.
        if (cam != null) o.WriteLine("camera size " + F(cam.orthographicSize, "F2") + (bloom != null && bloom.profile != null ? " bloom " + F(bloom.profile.bloom.settings.bloom.intensity, "F2") : ""));
        QualityManager quality = QualityManager.Get();
        if (quality != null)
        {
            Light main = Object.FindObjectOfType<DirectionalLightMain>().GetComponent<Light>();
            // The battery saver reads "on" when the QualityManager is not in high quality; the
            // line lists the name of every enabled Light.
            o.WriteLine("battery saver " + (quality.isHighQuality ? "off" : "on") + " bloom " + (quality.ppProfile.bloom.enabled ? "on" : "off")
                + " lights on: " + string.Join(", ", Object.FindObjectsOfType<Light>().Where(l => l.enabled).Select(l => l.name)) + " main light " + F(main.intensity, "F2"));
        }
        LogoSceneScript logo = Object.FindObjectOfType<LogoSceneScript>();
        HamsterLogoAnimationScript hamster = HamsterLogoAnimationScript.Get();
        ElmeToLogoAnimator elme = ElmeToLogoAnimator.Get();
        // One line for the logo scene, with the hamster and elme parts added only if those objects
        // exist.
        if (logo != null) o.WriteLine("logo alpha " + F(logo.GetComponent<SpriteRenderer>().color.a, "F2")
            + (hamster != null ? " hamster scale " + F(hamster.transform.localScale.x, "F2") : "") + (elme != null ? " elme at " + elme.transform.localPosition : ""));

        LevelAnimator animator = LevelAnimator.Get();
        if (animator != null) o.WriteLine("level animating (input locked): " + YesNo(animator.IsAnimatingLevel()));

        int n = 0;
        foreach (KostkaScript k in Object.FindObjectsOfType<KostkaScript>())
        {
            // Cubes are numbered in the order FindObjectsOfType returns them; n restarts at 0 for
            // groups and connectors.
            o.WriteLine("cube " + n++ + " " + k.name + " rotation " + Euler(k.rotateTrans.eulerAngles) + " at " + Screen(k.transform.position)
                + (k.isMovable ? " movable" : "") + (k.isOuterCube ? " outer" : "") + (k.isSuperParent ? " super-parent" : ""));
            // A cube that returns no sides prints no side lines.
            SideScript[] sides = k.GetSideScripts() ?? new SideScript[0];
            for (int i = 0; i < sides.Length; i++)
            {
                SideScript s = sides[i];
                SideTargetCollider target = s.GetSideTargetCollider();
                o.WriteLine("  side " + i + " " + s.name + " facing " + s.GetFacingDirection()
                    + (target != null ? " target " + Screen(target.transform.position) : ""));
            }
        }

        foreach (RotatorButton r in Object.FindObjectsOfType<RotatorButton>())
            o.WriteLine("rotator " + r.name + " at " + Screen(r.transform.position));

        StagingContainer staging = StagingContainer.Get();
        if (staging != null) o.WriteLine("tray page " + staging.currentPage);

        n = 0;
        foreach (NadKlocekScript g in Object.FindObjectsOfType<NadKlocekScript>())
            o.WriteLine("group " + n++ + " " + g.name + " " + Place(g) + " at " + Screen(Centre(g)));

        n = 0;
        foreach (PairConnectorScript p in Object.FindObjectsOfType<PairConnectorScript>())
            o.WriteLine("connector " + n++ + " " + p.name + " " + p.GetPairType() + (p.isCorner ? " corner" : "") + " solved " + YesNo(p.IsSolved()));

        // Lists only the pillars whose IsCollision reports a clash, and prints nothing when there
        // are none.
        string[] clashes = Object.FindObjectsOfType<SignPillarScript>().Where(s => s.IsCollision()).Select(s => s.name).ToArray();
        if (clashes.Length > 0) o.WriteLine("sign pillars clashing: " + string.Join(", ", clashes));

        TrailCornerRender[] trails = Object.FindObjectsOfType<TrailCornerRender>();
        // Counts the trails whose TrailRenderer exists and is enabled, against all
        // TrailCornerRender objects.
        if (trails.Length > 0)
            o.WriteLine("trails on: " + trails.Count(t => t.GetComponent<TrailRenderer>() != null && t.GetComponent<TrailRenderer>().enabled) + " of " + trails.Length);

        RevertKlocekButton revert = RevertKlocekButton.Get();
        if (revert != null)
            o.WriteLine("revert button " + (revert.IsVisible() ? "visible at " + Screen(revert.transform.position) : "hidden"));

        PrintFinger(o, "FingerTutorial", FingerTutorial.Get());
        PrintFinger(o, "FingerTutorialX", FingerTutorialX.Get());

        UIScript ui = UIScript.Get();
        if (ui != null) o.WriteLine("menu " + (ui.IsMenuOpened() ? "open" : "closed"));
        foreach (Button b in Object.FindObjectsOfType<Button>())
        {
            InnerImageScript inner = b.GetComponentInChildren<InnerImageScript>();
            // Prefers the InnerImageScript child's Image, as ButtonObject builds it, and otherwise
            // uses the button's own Image.
            Image image = inner != null ? inner.GetComponent<Image>() : b.GetComponent<Image>();
            o.WriteLine("button " + b.name + " interactable " + YesNo(b.interactable) + (image != null ? " alpha " + F(image.color.a, "F2") : ""));
        }

        csDestroyEffect[] effects = Object.FindObjectsOfType<csDestroyEffect>();
        // The effects demo object makes the line appear even after every effect is gone, and then
        // it reads "none".
        if (effects.Length > 0 || Object.FindObjectOfType<csShowAllEffect>() != null)
            o.WriteLine("effects: " + (effects.Length == 0 ? "none" : string.Join(", ", effects.Select(e => e.name + " at " + e.transform.position))));

        foreach (Text t in Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(t.text)) o.WriteLine("text " + t.name + ": " + t.text);
        foreach (GUIText t in Object.FindObjectsOfType<GUIText>())
            if (!string.IsNullOrEmpty(t.text)) o.WriteLine("text " + t.name + ": " + t.text);

        o.WriteLine("prefs " + string.Join(" ", PlayerPrefKeys.Select(k => k + "=" + PlayerPrefs.GetInt(k, 0))));
        o.WriteLine("file prefs " + string.Join(" ", FilePrefKeys.Select(k => k + "=" + FileBasedPrefs.GetInt(k, 0))));
        PrintProfile(o);

        // The list is copied and then cleared, so each sound appears in exactly one print.
        List<string> sounds = MasterAudio.PlayedSounds.ToList();
        MasterAudio.PlayedSounds.Clear();
        o.WriteLine("sounds: " + (sounds.Count == 0 ? "none" : string.Join(", ", sounds)));

        IList<string> unlocked = Steamworks.SteamUserStats.UnlockedAchievements;
        // If the unlocked list has become shorter than the printed count, printing restarts from
        // the first entry.
        if (unlocked.Count < achievementsPrinted) achievementsPrinted = 0;
        // For example, with 3 entries printed and 5 now unlocked, entries 4 and 5 are printed and
        // the count becomes 5.
        o.WriteLine("achievements: " + (unlocked.Count == achievementsPrinted ? "none" : string.Join(", ", unlocked.Skip(achievementsPrinted))));
        achievementsPrinted = unlocked.Count;
    }

    // Where a klocek group is: on a side, lifted, in the tray (page) or on its way between them.
    static string Place(NadKlocekScript n)
    {
        KlocekScript[] klocki = n.klocki ?? new KlocekScript[0];
        // The first klocek found on a side decides which side the whole group is reported on.
        SideScript side = klocki.Select(k => k.GetSideKlocekIsOn()).FirstOrDefault(s => s != null);
        if (side != null)
        {
            KostkaScript cube = side.GetKostkaParent();
            // The index is −1 when the side has no cube parent or is not in that cube's side list.
            int index = cube != null ? System.Array.IndexOf(cube.GetSideScripts() ?? new SideScript[0], side) : -1;
            return "on side " + index + " " + side.name + " (" + side.GetFacingDirection() + ")" + (cube != null ? " of " + cube.name : "")
                + (n.IsLifted() ? " lifted" : "");
        }
        // Counts as the tray only if every klocek is on staging; an empty group falls through to
        // "moving".
        if (klocki.Length > 0 && klocki.All(k => k.IsOnStaging()))
        {
            StagingPage page = n.GetComponentInParent<StagingPage>();
            // The page number is taken from the first klocek, and "(hidden)" is added when the
            // enclosing page is not visible.
            return "tray page " + klocki[0].stagingPage + (page != null && !page.IsVisible() ? " (hidden)" : "");
        }
        return "moving";
    }

    // The group's klocki leave its transform when they dock, so its place on screen is their mean.
    static Vector3 Centre(NadKlocekScript g)
    {
        if (g.klocki == null || g.klocki.Length == 0) return g.transform.position;
        Vector3 sum = Vector3.zero;
        foreach (KlocekScript k in g.klocki) sum += k.transform.position;
        // For example, klocki at (0,0,0) and (2,0,0) give (1,0,0); a group with no klocki uses its
        // own position instead.
        return sum / g.klocki.Length;
    }

    static void PrintFinger(TextWriter o, string name, Component finger)
    {
        if (finger == null) return;
        SpriteRenderer r = finger.GetComponent<SpriteRenderer>();
        // A missing finger prints no line; a finger without a SpriteRenderer prints "-" for its
        // alpha.
        o.WriteLine("finger " + name + " alpha " + (r != null ? F(r.color.a, "F2") : "-") + " at " + Screen(finger.transform.position));
    }

    // MadLevelProfile: the levels marked completed, and those unlocked (the replacement's key written by SetLocked).
    static void PrintProfile(TextWriter o)
    {
        List<string> levels = new List<string>();
        foreach (string name in Levels.Names)
        {
            // Completed takes precedence over unlocked; a missing lock key reads −1, so that level
            // is left out.
            if (MadLevelManager.MadLevelProfile.IsCompleted(name)) levels.Add(name + " completed");
            else if (PlayerPrefs.GetInt("madlevel_locked_" + name, -1) == 0) levels.Add(name + " unlocked");
        }
        o.WriteLine("profile: " + (levels.Count == 0 ? "none" : string.Join(", ", levels)));
    }
}
