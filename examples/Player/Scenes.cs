/*
 * Registers a builder for each scene with EngineHost, in the order bootstrap, logo, every name in
 * Levels.Names, level_select, then the effects demo, and each builder creates that scene's
 * GameObjects and components directly in code. The private helpers stand in for what prefabs and
 * the inspector would supply. Obj makes and parents objects, ButtonObject gives a button its Image
 * and inner-image child, Wire adds the OnClick listener, and MainCamera makes the tagged camera.
 * The builders only run later, when EngineHost loads a scene, so Register must be called before
 * any scene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using DarkTonic.MasterAudio;

/// <summary>
/// The build list, as the scene files would hold it: bootstrap, logo, the levels (Levels.cs),
/// level_select and the effects demo. Each builder creates its scene's objects in code.
/// </summary>
public static class Scenes
{
    public const string Bootstrap = "bootstrap", Logo = "logo", LevelSelect = "level_select", EffectsDemo = "effects_demo";

    public static void Register()
    {
        // Creates a new shared level profile with bloom switched on each time Register is called;
        // the level builders only run later, so it exists before any of them use it.
        Levels.Profile = new PostProcessingProfile();
        Levels.Profile.bloom.enabled = true;
        EngineHost.RegisterScene(Bootstrap, BuildBootstrap);
        EngineHost.RegisterScene(Logo, BuildLogo);
        foreach (string level in Levels.Names)
        {
            // Each lambda captures its own copy of the level name, so each registered scene builds
            // its own level.
            string name = level;
            EngineHost.RegisterScene(name, () => Levels.Build(name));
        }
        // level_select has no builder of its own and builds the first level's scene.
        EngineHost.RegisterScene(LevelSelect, () => Levels.Build(Levels.Names[0]));
        EngineHost.RegisterScene(EffectsDemo, BuildEffectsDemo);
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new object's default local position, rotation and scale under
        // the parent instead of preserving its world pose.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI button as the prefab holds it: Button + Image on the object, a child Image marked InnerImageScript.
    static GameObject ButtonObject(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        // The child must be named and marked this way because State.Print takes a button's alpha
        // from the InnerImageScript child's Image when one exists.
        GameObject inner = Obj("Image", go.transform);
        inner.AddComponent<Image>();
        inner.AddComponent<InnerImageScript>();
        return go;
    }

    // The OnClick entry the inspector would hold.
    static void Wire(Component c, UnityAction handler) => c.GetComponent<Button>().onClick.AddListener(handler);

    /// <summary>
    /// Tagging the camera MainCamera is what lets Camera.main find it, and State.Print uses
    /// Camera.main for the camera size, bloom and every screen position.
    /// </summary>
    static Camera MainCamera(Vector3 position, Quaternion rotation, float size)
    {
        GameObject go = Obj("Main Camera");
        go.tag = "MainCamera";
        go.transform.position = position;
        go.transform.rotation = rotation;
        Camera cam = go.AddComponent<Camera>();
        cam.orthographicSize = size;
        return cam;
    }

    static void BuildBootstrap()
    {
        Obj("Bootstrap").AddComponent<BootstrapScript>();

        Transform ui = Obj("UI").transform;
        Obj("EventSystem", ui).AddComponent<EventSystem>();

        MenuButton menu = ButtonObject("MenuButton", ui).AddComponent<MenuButton>();
        MuteButton mute = ButtonObject("MuteButton", ui).AddComponent<MuteButton>();
        MuteButtonMusic music = ButtonObject("MuteButtonMusic", ui).AddComponent<MuteButtonMusic>();
        BatterySaverScript battery = ButtonObject("BatterySaverButton", ui).AddComponent<BatterySaverScript>();
        // Named sprites, so the icon a battery-saver toggle chooses can be told apart.
        battery.hqIconOn = new Sprite { name = "hq_icon_on" };
        battery.hqIconOff = new Sprite { name = "hq_icon_off" };
        RestartButton restart = ButtonObject("RestartButton", ui).AddComponent<RestartButton>();
        ExitButton exit = ButtonObject("ExitButton", ui).AddComponent<ExitButton>();
        NextLevelButton next = ButtonObject("NextLevelButton", ui).AddComponent<NextLevelButton>();
        PreviousLevelButton prev = ButtonObject("PreviousLevelButton", ui).AddComponent<PreviousLevelButton>();
        StagingSwitchButton staging = ButtonObject("StagingSwitchButton", ui).AddComponent<StagingSwitchButton>();

        // Each button's Button component gets the matching handler on its own script, as the
        // inspector's OnClick list would hold it.
        Wire(menu, menu.ToggleMenu);
        Wire(mute, mute.ToggleMute);
        Wire(music, music.ToggleMute);
        Wire(battery, battery.ToggleBatterySave);
        Wire(restart, restart.RestartKlocki);
        Wire(exit, exit.ExitGame);
        Wire(next, next.GoToNextLevel);
        Wire(prev, prev.GoToPreviousLevel);
        Wire(staging, staging.SwitchStaging);

        // One rate button per prompt slot (showNumber 1, 2, 3).
        for (int slot = 1; slot <= 3; slot++)
        {
            // Slot 1 is named "RateButton" and slots 2 and 3 are named "RateButton2" and
            // "RateButton3".
            GameObject rateGo = Obj(slot == 1 ? "RateButton" : "RateButton" + slot, ui);
            rateGo.AddComponent<Image>();
            rateGo.AddComponent<Button>();
            // Rate buttons have no InnerImageScript child, so the state print reads the alpha from
            // their own Image.
            RateAppScript rate = rateGo.AddComponent<RateAppScript>();
            rate.showNumber = slot;
            Wire(rate, rate.TryShowRateDialog);
        }

        GameObject rateTestGo = Obj("RateTestButton", ui);
        rateTestGo.AddComponent<Image>();
        rateTestGo.AddComponent<Button>();
        RateTest rateTest = rateTestGo.AddComponent<RateTest>();
        // The info Text is a child of the test button, and the state print reports it whenever it
        // holds text.
        rateTest.InfoText = Obj("InfoText", rateTestGo.transform).AddComponent<Text>();
        Wire(rateTest, rateTest.RateButtonClicked);

        // UIScript sits on the UI root and gets a reference to each button script created above.
        UIScript uiScript = ui.gameObject.AddComponent<UIScript>();
        uiScript.menuButton = menu;
        uiScript.muteButton = mute;
        uiScript.muteButtonMusic = music;
        uiScript.batterySaver = battery;
        uiScript.restartButton = restart;
        uiScript.exitButton = exit;
        uiScript.nextLevelButton = next;
        uiScript.previousLevelButton = prev;
        uiScript.stagingSwitchButton = staging;

        Obj("LoadLevelInit").AddComponent<LoadLevelInitScript>();

        // SteamManager and SteamWorksScript share one object.
        GameObject steam = Obj("SteamManager");
        steam.AddComponent<SteamManager>();
        steam.AddComponent<SteamWorksScript>();

        Obj("MasterAudio").AddComponent<MasterAudio>();
    }

    /// <summary>
    /// The logo scene has its own profile, created once and reused on every load of the logo scene,
    /// separate from Levels.Profile.
    /// </summary>
    static readonly PostProcessingProfile LogoProfile = new PostProcessingProfile();

    static void BuildLogo()
    {
        // An orthographic camera at z −10 looking along +z with size 5, with a BloomControl
        // driving LogoProfile.
        MainCamera(new Vector3(0f, 0f, -10f), Quaternion.identity, 5f).gameObject.AddComponent<BloomControl>().profile = LogoProfile;

        GameObject logo = Obj("Logo");
        logo.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "logo" };
        logo.AddComponent<LogoSceneScript>();

        GameObject elme = Obj("ElmeToLogo");
        ElmeToLogoAnimator elmeAnimator = elme.AddComponent<ElmeToLogoAnimator>();
        // The animator's path runs from y −8 up to y −3.
        elmeAnimator.startPosition = new Vector3(0f, -8f, 0f);
        elmeAnimator.endPosition = new Vector3(0f, -3f, 0f);

        GameObject hamster = Obj("HamsterLogo");
        // The hamster logo starts at 1% of its scale.
        hamster.transform.localScale = Vector3.one * 0.01f;
        hamster.AddComponent<HamsterLogoAnimationScript>();

        Obj("LevelAnimator").AddComponent<LevelAnimator>();
    }

    /// <summary>
    /// Ten elements by ten forms give the 100 effect names.
    /// </summary>
    static readonly string[] Elements = { "Fire", "Ice", "Lightning", "Magic", "Smoke", "Water", "Wind", "Light", "Dark", "Poison" };
    static readonly string[] Forms = { "Ball", "Beam", "Blast", "Aura", "Shield", "Nova", "Rain", "Storm", "Explosion", "Tornado" };

    static void BuildEffectsDemo()
    {
        MainCamera(new Vector3(0f, 5f, -20f), Quaternion.identity, 10f);

        string[] names = new string[100];
        Transform[] effects = new Transform[100];
        System.Collections.Generic.List<string> onGround = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 100; i++)
        {
            // i / 10 picks the element and i % 10 picks the form; for example, i = 23 gives
            // Elements[2] + Forms[3] = "LightningAura", which goes on the ground list.
            string form = Forms[i % 10];
            names[i] = Elements[i / 10] + form;
            // Auras, shields and novas sit on the ground; balls and beams fly off.
            if (form == "Aura" || form == "Shield" || form == "Nova") onGround.Add(names[i]);
            GameObject fx = Obj(names[i]);
            fx.AddComponent<csDestroyEffect>();
            if (form == "Ball" || form == "Beam") fx.AddComponent<csParticleMove>();
            // The stored transform is the one from EngineHost.MakeAsset's result, not the scene
            // object fx.
            effects[i] = EngineHost.MakeAsset(fx).transform;
        }

        csShowAllEffect demo = Obj("ShowAllEffect").AddComponent<csShowAllEffect>();
        demo.EffectNames = names;
        demo.Effect2Names = onGround.ToArray();
        demo.Effect = effects;
        // A GUIText for the effect name; the state print lists it when its text is not empty.
        demo.Text1 = Obj("EffectName").AddComponent<GUIText>();
    }
}
