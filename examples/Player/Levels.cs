using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

/// <summary>
/// The level scenes as their scene files would hold them: camera, GameManager with its prefabs,
/// lights, HUD, tutorial hints, and the puzzle (cubes of 1x1 cells, a staging tray of klocek
/// groups). Several names share one of a few layouts, so every build-index rule is reached.
/// </summary>
public static partial class Levels
{
    public static readonly string[] Names = { "1a", "2a", "3a", "4a", "5a", "6a", "7a", "8a", "9a", "10a", "11a", "12a", "13a", "71a", "83a" };

    static readonly Action[] Layouts = { Basic, Nested, Pillars, Movable, Connectors, Trailer };

    // The camera looks down 30 degrees along the x = z diagonal, so the -x, -z and +y walls face it.
    static readonly Quaternion CamRot = Quaternion.Euler(30f, 45f, 0f);
    static readonly Vector3 ScreenRight = CamRot * Vector3.right, ScreenUp = CamRot * Vector3.up;
    // The levels' profile asset, with bloom on; a run loads it fresh (Scenes.Register).
    internal static PostProcessingProfile Profile;
    static GameManagerScript manager;
    static Transform puzzle;
    static FingerTutorial finger;
    static FingerTutorialX fingerX;

    public static void Build(string name)
    {
        int i = Array.IndexOf(Names, name);
        Common();
        puzzle = Obj("Puzzle").transform;
        (i >= 12 ? Basic : Layouts[i % Layouts.Length])();
        // The hints watch the klocek the scene holds docked (else the first one), as the inspector
        // links them; the tap hint sits on it, the revert hint on the tray slot the button shows at.
        KlocekScript first = Array.Find(UnityEngine.Object.FindObjectsOfType<KlocekScript>(), k => k.isOnSide) ?? UnityEngine.Object.FindObjectOfType<KlocekScript>();
        finger.klocek = first;
        fingerX.klocek = first;
        if (first != null && first.isOnSide) finger.transform.position = first.transform.position - CamRot * Vector3.forward;
    }

    // ---- layouts ----

    // A 2x2x2 cube; a domino and a single klocek whose SPHERE connectors meet on adjacent top cells,
    // each on its own staging page.
    static void Basic()
    {
        Cube("Kostka", null, Vector3.zero, 2);
        Transform[] pages = Staging(2);
        Group(pages[0], 0, Vector3.down, new[] { new K(Vector3.zero, conn: (Vector3.right, EPairType.SPHERE)), new K(Vector3.forward) });
        Group(pages[1], 0, Vector3.down, new[] { new K(Vector3.zero, conn: (Vector3.left, EPairType.SPHERE)) });
    }

    // Cubes L and R side by side, a fixed SPHERE connector on R's top facing L: a klocek placed on
    // L's top connects to it, and turning R breaks the pair. Cube T's top holds a collider base, so
    // no klocek docks there. A second klocek keeps the level open; a third lies docked on L's -x
    // side as the scene holds it, for the tap hint.
    static void Connectors()
    {
        KostkaScript l = Cube("KostkaL", null, Vector3.zero, 1);
        KostkaScript r = Cube("KostkaR", null, Vector3.right, 1);
        Connector(r.rotateTrans.GetComponentsInChildren<SideScript>()[2].transform, new Vector3(1f, 0.625f, 0f), Vector3.down, Vector3.left, EPairType.SPHERE);
        Transform top = Cube("KostkaT", null, Vector3.forward, 1).rotateTrans.GetComponentsInChildren<SideScript>()[2].transform;
        ColliderBase(top, top.position, Vector3.up);
        Transform page = Staging(1)[0];
        Group(page, 0, Vector3.down, new[] { new K(Vector3.zero, conn: (Vector3.right, EPairType.SPHERE)) });
        Group(page, 1, Vector3.down, new[] { new K(Vector3.zero) });
        Docked(l.rotateTrans.GetComponentsInChildren<SideScript>()[0], Group(page, 2, Vector3.right, new[] { new K(Vector3.zero) }));
    }

    // A klocek the scene holds docked on a side, with what a docked klocek holds (isOnSide, its
    // side, its group; the side lists it) under the cube's rotateTrans. Its group's klocki are
    // filled in the inspector, so NadKlocekScript takes its fixed tray place for it, where it sits.
    static void Docked(SideScript side, NadKlocekScript nad)
    {
        KlocekScript k = nad.GetComponentInChildren<KlocekScript>();
        nad.klocki = new[] { k };
        nad.transform.position = new Vector3(4.4f, -5.8f, -3.1f);
        Camera.main.transform.position -= ScreenUp * 1.5f; // the camera frames that place too
        k.transform.SetParent(side.transform.parent, true);
        k.transform.position = side.transform.position + side.transform.right * 0.125f;
        k.nadKlocek = nad;
        k.isOnSide = true;
        k.sideKlocekIsOn = side;
        k.originalPosition = nad.transform.position;
        side.kloceksOnSide.Add(k);
    }

    static void Trailer()
    {
        Basic();
        Obj("PairConnectorsSwitch").AddComponent<PairConnectorsSwitchBehaviour>();
        manager.isTrailer2 = true;
    }

    // Two cubes under a super parent whose sweep limits their turns, with mismatched sign pillars that
    // meet when A turns about x; and an outer cube on a cube of its own.
    static void Nested()
    {
        KostkaScript s = Cube("SuperParent", null, Vector3.zero, 0);
        s.isSuperParent = true;
        s.getKostkasFromRotatorTransform = true;
        s.disableRotation = true;
        Cube("KostkaA", s.rotateTrans, new Vector3(-1f, 0f, 0f), 1, signs: new[] { (Vector3.up * 0.5f, EPairType.SPHERE) });
        Cube("KostkaB", s.rotateTrans, new Vector3(-1f, 0f, -1f), 1, signs: new[] { (Vector3.forward * 0.5f, EPairType.CUBE) });
        Cube("KostkaC", s.rotateTrans, new Vector3(-2f, 0f, 1f), 1);
        KostkaScript p = Cube("KostkaP", null, new Vector3(3f, 0f, 0f), 1);
        Cube("KostkaOuter", p.transform, new Vector3(3f, 1f, 0f), 1).isOuterCube = true;
        Group(Staging(1)[0], 0, Vector3.down, new[] { new K(Vector3.zero) });
    }

    // Sign pillars of two types on a cube, klocki carrying matching signs, a pillar klocek, and a
    // RotatorButton on a small cube.
    static void Pillars()
    {
        KostkaScript c = Cube("Kostka", null, Vector3.zero, 2, signs: new[] { (Vector3.up, EPairType.SPHERE), (Vector3.left, EPairType.CUBE) });
        GameObject pillar = Obj("Pillar", c.rotateTrans, new Vector3(0f, 0f, -1.2f));
        pillar.AddComponent<PillarScript>().pillarType = EPillarType.FRONT;
        Edge(Obj("Edges", pillar.transform).transform, pillar.transform.position, Vector3.forward);
        KostkaScript r = Cube("KostkaRotator", null, new Vector3(0f, 0f, 3.5f), 1);
        GameObject button = Obj("RotatorButton", null, new Vector3(0f, 0.8f, 3.5f));
        button.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.1f, 0.4f);
        button.AddComponent<MeshRenderer>();
        button.AddComponent<RotatorButton>().rotateTrans = r.rotateTrans;
        Transform page = Staging(1)[0];
        Group(page, 0, Vector3.down, new[] { new K(Vector3.zero, sign: (new Vector3(0.5f, 0f, 0.5f), EPairType.SPHERE)) });
        Group(page, 1, Vector3.right, new[] { new K(Vector3.zero, sign: (new Vector3(0f, 0.5f, 0.5f), EPairType.CUBE)) });
        Group(page, 2, Vector3.forward, new[] { new K(Vector3.zero, pillar: EPillarType.FRONT) });
    }

    // A movable cube on a 2x2x2 base: its sides slide it, its corner trails follow; its SPHERE sign
    // below meets the base's CUBE sign on top one unit along +z.
    static void Movable()
    {
        Cube("Kostka", null, Vector3.zero, 2, signs: new[] { (new Vector3(-0.5f, 1f, 0.5f), EPairType.CUBE) });
        KostkaScript m = Cube("KostkaMovable", null, new Vector3(-0.5f, 1.5f, -0.5f), 1, signs: new[] { (Vector3.down * 0.5f, EPairType.SPHERE) });
        m.isMovable = true;
        m.disableRotation = true;
        foreach (SideScript side in m.rotateTrans.GetComponentsInChildren<SideScript>()) Add<MovableSideScript>(side.gameObject);
        Transform trails = Obj("MoveTrails", m.transform).transform;
        trails.gameObject.AddComponent<MoveTrails>();
        foreach (Vector3 c in new[] { new Vector3(-0.4f, -0.5f, -0.4f), new Vector3(0.4f, -0.5f, 0.4f) })
        {
            GameObject corner = Obj("TrailCorner", trails, m.transform.position + c);
            corner.AddComponent<TrailRenderer>().enabled = false;
            corner.AddComponent<TrailCornerRender>();
            foreach (bool front in new[] { true, false })
            {
                // Small triggers, front one ahead along +z until a slide leads it: they fit in the gap between two sides.
                GameObject col = Obj(front ? "FrontCollider" : "BackCollider", corner.transform, corner.transform.position + Vector3.forward * (front ? 0.03f : -0.03f));
                SphereCollider sc = col.AddComponent<SphereCollider>();
                sc.radius = 0.015f;
                sc.isTrigger = true;
                col.AddComponent<TrailCollider>().isFront = front;
            }
        }
        Group(Staging(1)[0], 0, Vector3.right, new[] { new K(Vector3.zero), new K(Vector3.up) });
    }

    // ---- the objects every level holds ----

    static void Common()
    {
        GameObject cam = Obj("Main Camera", null, CamRot * Vector3.back * 30f);
        cam.tag = "MainCamera";
        cam.transform.rotation = CamRot;
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographicSize = 4f;
        cam.AddComponent<BloomControl>().profile = Profile;

        GameObject gm = Obj("GameManager");
        manager = Add<GameManagerScript>(gm);
        Add<LevelAnimator>(gm);
        AssetsHolder assets = Add<AssetsHolder>(gm);
        Add<TouchManager>(gm);
        Add<ChordUtil>(gm);
        Add<CloudSaveIOS>(gm);
        assets.levelKlockiMaterial = new Material { name = "klocki" };
        assets.levelBGMaterial = new Material { name = "bg" };
        assets.innerPillarSpriteColor = Color.white;
        assets.revertKlocekButtonPrefab = RevertButtonPrefab();
        assets.arrowsHelperGroupPrefab = ArrowsPrefab();
        assets.touchHighlightSpritePrefab = Prefab("TouchHighlight", go => Sprite(Obj("Sprite", go.transform)).AddComponent<ArrowSpriteHelper>());
        assets.kostkaBlinkPrefab = Prefab("KostkaBlink", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<KostkaBlinkScript>(); });
        assets.outerShellConnectorPrefab = Prefab("OuterShellConnector", go => go.AddComponent<MeshRenderer>());
        assets.appearAnimationParticlePrefab = Prefab("AppearParticles", go => go.AddComponent<MeshRenderer>());
        assets.disappearAnimationParticlePrefab = Prefab("DisappearParticles", go => go.AddComponent<MeshRenderer>());
        assets.collisionSignPrefab = Prefab("CollisionSign", go => go.AddComponent<MeshRenderer>());

        GameObject ripples = Obj("RipplesContainer");
        ripples.AddComponent<RipplesContainer>();
        ripples.transform.rotation = CamRot;
        // Ripple sprites facing the camera, at rest at scale zero as a shockwave leaves them.
        for (int i = 0; i < 2; i++)
        {
            GameObject ripple = Sprite(Obj("Ripple", ripples.transform));
            ripple.transform.localScale = Vector3.zero;
            ripple.AddComponent<RippleScript>().denyColor = new Color(1f, 0.2f, 0.2f, 1f);
        }
        GameObject pillarSprites = Obj("InnePillarSprites");
        for (int i = 0; i < 2; i++) Sprite(Obj("InnePillarSprite", pillarSprites.transform)).AddComponent<InnePillarSprite>();

        GameObject quality = Obj("QualityManager");
        QualityManager qualityManager = Add<QualityManager>(quality);
        qualityManager.ppProfile = Profile;
        qualityManager.isHighQuality = true;
        GameObject sun = Obj("DirectionalLight", quality.transform);
        sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        sun.AddComponent<Light>().intensity = 1f;
        sun.AddComponent<DirectionalLightMain>();
        GameObject point = Obj("PointLight", quality.transform, new Vector3(-3f, 4f, -3f));
        point.AddComponent<Light>().range = 10f;
        point.AddComponent<MovingPointLightScript>();
        Obj("ExtraLightInner", quality.transform).AddComponent<Light>().gameObject.AddComponent<ExtraLightInner>();

        GameObject bg = Obj("BG", null, new Vector3(20f, -20f, 20f));
        bg.tag = "BG";
        bg.AddComponent<MeshRenderer>();
        bg.AddComponent<BGScript>();

        GameObject hud = Obj("NewHUDFPS");
        hud.AddComponent<Text>();
        Add<NewHUDFPS>(hud);
        finger = Sprite(Obj("FingerTutorial", null, ScreenRight * 2f)).AddComponent<FingerTutorial>();
        fingerX = Sprite(Obj("FingerTutorialX", null, ScreenRight * 3.5f)).AddComponent<FingerTutorialX>();
        finger.mouseSprite = fingerX.mouseSprite = new Sprite { name = "mouse" };
        // Their rest pose, the one their tap animation returns to.
        finger.transform.rotation = fingerX.transform.rotation = Quaternion.Euler(26.671f, 45f, 0f);
    }

    // A sprite facing the camera: it shows 20 units toward the camera from where it is placed.
    static Transform RevertButtonPrefab() => Prefab("RevertKlocekButton", go =>
    {
        go.transform.rotation = CamRot;
        go.tag = "RevertKlocekButton";
        go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.2f);
        Sprite(Obj("Sprite", go.transform));
        go.AddComponent<RevertKlocekButton>();
    });

    // Four arrows around the clicked side, each pointing (its right axis) along one in-plane direction.
    static Transform ArrowsPrefab() => Prefab("ArrowsHelperGroup", go =>
    {
        foreach (Vector3 d in new[] { Vector3.forward, Vector3.back, Vector3.up, Vector3.down })
        {
            GameObject arrow = Sprite(Obj("Arrow", go.transform, d * 0.8f));
            arrow.transform.localRotation = RightTo(d);
            arrow.AddComponent<ArrowSpriteHelper>();
            arrow.AddComponent<ArrowHelperScript>();
        }
        go.AddComponent<ArrowsHelperGroup>();
    });

    static Transform Prefab(string name, Action<GameObject> fill)
    {
        GameObject go = Obj(name);
        fill(go);
        return EngineHost.MakeAsset(go).transform;
    }

    // ---- builders ----

    static GameObject Obj(string name, Transform parent = null, Vector3? position = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (position.HasValue) go.transform.position = position.Value;
        return go;
    }

    static GameObject Sprite(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // AddComponent with what Unity's serialization gives a scene object: arrays, lists and strings
    // that the inspector shows are empty, never null.
    static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) continue;
            if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            else if (f.FieldType == typeof(string)) f.SetValue(c, "");
            else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
        }
        return c;
    }

    // Private [SerializeField] fields, as the inspector sets them.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    // A rotation whose right axis is n (sides face along their right axis).
    static Quaternion RightTo(Vector3 n)
    {
        Vector3 up = Mathf.Abs(n.y) > 0.5f ? Vector3.forward : Vector3.up;
        return Quaternion.LookRotation(Vector3.Cross(n, up), up);
    }

    static readonly Vector3[] Normals = { Vector3.left, Vector3.right, Vector3.up, Vector3.down, Vector3.back, Vector3.forward };

    // A cube of n x n x n unit cells: kostka → inner cube, rotateTrans → one side per face cell
    // (click collider, target collider), an edge fill, and sign pillars at face points given as
    // offsets from the centre. n = 0 gives an empty holder (a super parent).
    static KostkaScript Cube(string name, Transform parent, Vector3 center, int n, (Vector3 at, EPairType type)[] signs = null)
    {
        GameObject go = Obj(name, parent ?? puzzle, center);
        GameObject rotate = Obj("RotateTrans", go.transform, center);
        KostkaScript k = Add<KostkaScript>(go);
        k.rotateTrans = rotate.transform;
        if (n == 0) return k;
        GameObject inner = Obj("InnerCube", go.transform, center);
        inner.tag = "KostkaInnerCube";
        inner.AddComponent<BoxCollider>().size = Vector3.one * (n - 0.3f);
        inner.AddComponent<MeshRenderer>();
        inner.AddComponent<InnerCubeScript>();
        float h = n / 2f;
        var cells = new List<(Transform side, Vector3 normal)>();
        foreach (Vector3 normal in Normals)
        {
            Quaternion rot = RightTo(normal);
            for (int a = 0; a < n; a++)
                for (int b = 0; b < n; b++)
                {
                    Vector3 cell = center + normal * h + rot * new Vector3(0f, a - h + 0.5f, b - h + 0.5f);
                    GameObject side = Obj("Side", rotate.transform, cell);
                    side.transform.rotation = rot;
                    Add<SideScript>(side);
                    GameObject click = Obj("Click", side.transform);
                    click.tag = "Side";
                    click.AddComponent<BoxCollider>().size = new Vector3(0.02f, 1f, 1f);
                    click.AddComponent<SideClickScript>();
                    GameObject target = Obj("Target", side.transform);
                    target.tag = "SideTargetCollider";
                    target.AddComponent<BoxCollider>().size = new Vector3(0.02f, 0.9f, 0.9f);
                    target.AddComponent<SideTargetCollider>();
                    cells.Add((side.transform, normal));
                }
        }
        // Each sign sits on the face, on the first side of its face that it touches.
        foreach (var s in signs ?? new (Vector3, EPairType)[0])
        {
            var cell = cells.Find(c => Mathf.Abs(Vector3.Dot(s.at, c.normal) - h) < 0.01f && Vector3.Distance(center + s.at, c.side.position) < 0.8f);
            Corner(cell.side, center + s.at, cell.normal, s.type);
        }
        GameObject fill = Obj("EdgeFill", rotate.transform, center + new Vector3(-h, h, 0f));
        fill.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        fill.AddComponent<EdgeFillContainer>().isFlexi = true;
        Obj("Mesh", fill.transform).AddComponent<MeshRenderer>();
        return k;
    }

    // A corner (KostkaCornerScript, its collider off until a check) facing along outward, with a
    // sign pillar on it when type is not NONE.
    static GameObject Corner(Transform parent, Vector3 at, Vector3 outward, EPairType type)
    {
        GameObject corner = Obj("Corner", parent, at);
        corner.transform.rotation = RightTo(outward);
        corner.transform.localScale = Vector3.one * 0.25f;
        corner.AddComponent<BoxCollider>().enabled = false;
        corner.AddComponent<MeshRenderer>();
        corner.AddComponent<MeshFilter>();
        Set(Add<KostkaCornerScript>(corner), "pairType", type);
        if (type == EPairType.NONE) return corner;
        GameObject sign = Obj("SignPillar", corner.transform);
        // The sphere stays under a quarter unit, so a sign's short ray starts outside it.
        GameObject mesh = Obj("Mesh", sign.transform);
        mesh.transform.localScale = Vector3.one * 0.5f;
        mesh.tag = "SignPillar";
        mesh.AddComponent<SphereCollider>();
        mesh.AddComponent<MeshRenderer>();
        SignPillarScript sp = Add<SignPillarScript>(sign);
        sp.isSphere = type == EPairType.SPHERE;
        sp.isCube = type == EPairType.CUBE;
        sp.isTriangle = type == EPairType.TRIANGLE;
        return corner;
    }

    // An edge part: a thin box whose right axis runs along the face normal, so its ray check looks
    // through the layer the klocki lie in.
    static void Edge(Transform parent, Vector3 at, Vector3 normal)
    {
        GameObject edge = Obj("Edge", parent, at);
        edge.transform.rotation = RightTo(normal);
        edge.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.6f, 0.1f);
        edge.AddComponent<MeshRenderer>();
        edge.AddComponent<MeshFilter>();
        Add<KostkaEdgeScript>(edge);
    }

    // A collider base holder with one base whose right axis is the face normal (the ray check's axis).
    static void ColliderBase(Transform parent, Vector3 at, Vector3 normal)
    {
        GameObject holder = Obj("CollidersBase", parent, at);
        holder.AddComponent<CollidersBaseScript>();
        GameObject b = Obj("ColliderBase", holder.transform, at);
        b.transform.rotation = RightTo(normal);
        b.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.5f, 0.5f);
        b.AddComponent<ColliderBaseScript>();
    }

    // ---- staging tray ----

    // Pages of the tray: page 0 in view, the others 20 units away on every axis.
    static Transform[] Staging(int count)
    {
        GameObject container = Obj("StagingContainer");
        manager.isStagingSwitch = count > 1;
        container.AddComponent<StagingContainer>();
        Transform[] pages = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            GameObject page = Obj("StagingPage" + i, container.transform, Vector3.one * (i == 0 ? 0f : 20f));
            page.AddComponent<StagingPage>().index = i;
            pages[i] = page.transform;
        }
        return pages;
    }

    // One klocek of a group: its cell as a world offset from the group's first cell, and what it carries.
    struct K
    {
        public Vector3 at;
        public (Vector3 dir, EPairType type)? conn;
        public (Vector3 at, EPairType type)? sign;
        public EPillarType pillar;
        public K(Vector3 at, (Vector3, EPairType)? conn = null, (Vector3, EPairType)? sign = null, EPillarType pillar = EPillarType.NONE)
        {
            this.at = at; this.conn = conn; this.sign = sign; this.pillar = pillar;
        }
    }

    // A klocek group in slot `slot` of the tray (right of the cubes on screen). forward points into
    // the face the group fits: -y for the top wall, +x for the X_BACK wall, +z for the Z_BACK wall.
    static NadKlocekScript Group(Transform page, int slot, Vector3 forward, K[] klocki)
    {
        Vector3 origin = page.position + ScreenRight * 4.5f + ScreenUp * (2f - 2f * slot);
        GameObject nad = Obj("NadKlocek", page, origin);
        Obj("FingerSnapTarget", nad.transform, origin).AddComponent<FingerSnapTargetScript>();
        Quaternion rot = Quaternion.LookRotation(forward, Mathf.Abs(forward.y) > 0.5f ? Vector3.forward : Vector3.up);
        bool pillar = false;
        Transform prev = null;
        for (int i = 0; i < klocki.Length; i++)
        {
            K k = klocki[i];
            Vector3 at = origin + k.at;
            GameObject kl = Obj("Klocek", nad.transform, at);
            kl.transform.rotation = rot;
            KlocekScript ks = Add<KlocekScript>(kl);
            ks.pillarType = k.pillar;
            pillar |= k.pillar != EPillarType.NONE;

            GameObject click = Obj("Click", kl.transform, at);
            click.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.25f);
            click.AddComponent<KlocekClickScript>();
            GameObject mini = Obj("MiniKlocek", kl.transform, at);
            mini.transform.rotation = RightTo(forward);
            mini.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.8f, 0.8f);
            mini.AddComponent<MeshRenderer>();
            mini.AddComponent<MiniKlocekScript>();
            Edge(Obj("Edges", kl.transform).transform, at + kl.transform.up * 0.3f, forward);
            ColliderBase(kl.transform, at, -forward);
            if (k.sign.HasValue) Corner(Obj("Corners", kl.transform).transform, at + k.sign.Value.at, -forward, k.sign.Value.type);
            if (k.conn.HasValue) Connector(kl.transform, at, forward, k.conn.Value.dir, k.conn.Value.type);
            if (prev != null)
            {
                // Mesh connector from the previous klocek's mini block to this one's.
                GameObject first = Obj("ConnectorFirst", prev, prev.position);
                GameObject second = Obj("ConnectorSecond", kl.transform, at);
                first.AddComponent<MiniKlocekMeshConnectorFirst>().pair = second.AddComponent<MiniKlocekMeshConnectorSecond>();
                GameObject mesh = Obj("MeshConnector", first.transform, (origin + klocki[i - 1].at + at) / 2f);
                mesh.transform.rotation = rot;
                mesh.AddComponent<MeshRenderer>();
                mesh.AddComponent<MeshConnector>();
                Obj("MeshConnector", second.transform, at).AddComponent<MeshConnector>();
                Obj("ConnectorEdge", kl.transform, (origin + klocki[i - 1].at + at) / 2f).AddComponent<MeshConnectorEdge>();
            }
            prev = kl.transform;
        }
        if (pillar) Obj("EdgesContainer", nad.transform, origin).AddComponent<EdgesContainer>();
        return Add<NadKlocekScript>(nad);
    }

    // A pair connector at the klocek's edge toward dir: its up axis points at the partner cell.
    static void Connector(Transform klocek, Vector3 at, Vector3 forward, Vector3 dir, EPairType type)
    {
        GameObject c = Obj("PairConnector", klocek, at + dir * 0.3f);
        c.transform.rotation = Quaternion.LookRotation(forward, dir);
        c.tag = "PairConnector";
        c.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        GameObject sign = Obj("Sign", c.transform);
        Obj("Glow", sign.transform).AddComponent<MeshRenderer>();
        Sprite(Obj("Selected", sign.transform)).AddComponent<SelectedPairSpriteScript>();
        sign.AddComponent<SignScript>();
        Obj("OuterShell", c.transform).AddComponent<OuterShellScript>();
        Obj("Mesh", c.transform).AddComponent<PairConnectorMesh>().gameObject.AddComponent<MeshRenderer>();
        Set(Add<PairConnectorScript>(c), "pairType", type);
    }
}
