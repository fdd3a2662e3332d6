/*
 * Runs one level scene. Awake collects every side, kostka, klocek, pair connector, edge fill and
 * pillar sprite present at that moment into arrays, and the other methods loop over those arrays.
 * UpdatePairConnections refreshes pair checks on all klocki, then all kostkas, then runs
 * CheckLevelFinished. When every klocek sits on a side and every connector is solved, the level is
 * marked completed, the next one is unlocked and the outro plays. Start sends play to scene 0 when
 * no bootstrap is loaded and otherwise builds the level's helpers and intro; level changes freeze
 * time and kill all tweens before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using VectorCore.Extensions;
using DarkTonic.MasterAudio;
using System.Linq;

public class GameManagerScript : MonoBehaviour
{

    private static GameManagerScript instance;

    //any collisions disable
    public bool isDisableCollisions;

    public float ROTATION_SENSITIVITY = 0.04f;
    public float CLICK_SENSITIVITY = 0.04f;
    public bool dynamicFramerateCap;

    //one of all sides
    SideScript[] sideScripts;
    KostkaScript[] kostkas;
    KlocekScript[] klocki;

    public PairConnectorScript[] pairConnectors;
    

    //klocki attached to kostka on which one klocek selected at beginning
    public List<KlocekScript> selectedKloceksOnKostka;
    EdgeFillContainer[] edgeFills;

    //external helper class
    LevelAnimator levelAnimator;

    public bool disableKlockiAppearenceForScreenshots;

    //animated level outro on sprites
    InnePillarSprite[] pillarSprites;

    public List<SignPillarScript> signPillarsOnSides;

    public static GameManagerScript Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<GameManagerScript>();
        }
        return instance;
    }

    public bool IsDisableCollisions()
    {
        return isDisableCollisions;
    }

   public void BlinkPillarSprites()
    {
        for (int i = 0; i < pillarSprites.Length; i++)
        {
            pillarSprites[i].Blink();
        }
    }

    /// <summary>
    /// Shrinks the orthographic camera size by 10% over 0.6 s plus the level animator's out delay,
    /// e.g. size 10 with a 0.4 s delay eases to 9 over 1 s, and starts the level animator's finish
    /// animation 0.5 s after this call.
    /// </summary>
    public void PlayLevelFinishAnimation()
    {
        //scale camera
        float outDelay = levelAnimator.GetAnimationOutDelay();

        float camScaleDelay = 0.5f;

        Camera.main.DOOrthoSize(Camera.main.orthographicSize * 0.9f, 0.6f + outDelay)
            .SetEase(Ease.InCirc);
        Camera.main.GetComponent<BloomControl>().BloomLevelOut();

            StartCoroutine(PlayLevelFinishAnimationCO(camScaleDelay));
    }

    IEnumerator PlayLevelFinishAnimationCO(float delay)
    {
        yield return new WaitForSeconds(delay);
        levelAnimator.AnimateLevelFinish();
    }

    public void CheckLevelFinished()
    {
        // Both checks are evaluated first, so pair connectors are queried even when a klocek is
        // still off its side.
        bool isKlockiOnPlacesOk = CheckKlockiOnPlaces();
        bool isPairConnectionsOk = CheckPairConnectionsOk();


        if (isKlockiOnPlacesOk &&
            isPairConnectionsOk)
        {
            UIScript.Get().HideMenuButtonWithFade();
            // Progress is stored as soon as the level is solved, before any outro tween runs.
            MadLevelManager.MadLevelProfile.SetLocked(MadLevelManager.MadLevel.GetNextLevelName(), false);
            MadLevelManager.MadLevelProfile.SetCompleted(MadLevelManager.MadLevel.currentLevelName, true);

            LevelAnimator.Get().SetIsAnimatingLevel(true);

            // When AnimateButtonOut returns true, any klocki still selected on kostkas are
            // deselected.
            if (RevertKlocekButton.Get().AnimateButtonOut())
            {
                Get().DeselectSelectedKlocekOnKostkas();
            }

            // Achievements are tied to the level names "71a" and "83a".
            if (MadLevelManager.MadLevel.currentLevelName.Equals("71a"))
            {
                SteamWorksScript.UnlockAchievement(SteamWorksScript.ACHIEVEMENT_1);
            }
            if (MadLevelManager.MadLevel.currentLevelName.Equals("83a"))
            {
                SteamWorksScript.UnlockAchievement(SteamWorksScript.ACHIEVEMENT_2);
            }

            PlayLevelFinishAnimation();
        }
        else
        {
            //check staging container
            if (StagingContainer.Get() != null)
            {
                StagingContainer.Get().TrySwitchToNextPage();
            }
        }
    }

    /// <summary>
    /// Stops at the first unsolved connector; a level with no connectors counts as solved.
    /// </summary>
    bool CheckPairConnectionsOk()
    {
        bool isOk = true;
        for (int i = 0; i < pairConnectors.Length; i++)
        {
            if (!pairConnectors[i].IsSolved())
            {
                isOk = false;
                break;
            }
        }
        return isOk;
    }

    public int HowManyKlockiInTotal()
    {
        return klocki.Length;
    }

    /// <summary>
    /// Counts klocki whose GetSideKlocekIsOn is not null, the same test CheckKlockiOnPlaces applies
    /// to all of them.
    /// </summary>
    public int HowManyKlockiOnPlaces()
    {
        int howMany = 0;

        for (int i = 0; i < klocki.Length; i++)
        {
            if (klocki[i].GetSideKlocekIsOn() != null)
            {
                howMany++;
            }
        }

        return howMany;
    }

    /// <summary>
    /// True only when every klocek reports a side; with no klocki at all it returns true.
    /// </summary>
    bool CheckKlockiOnPlaces()
    {
        bool isOk = true;

        for (int i = 0; i < klocki.Length; i++)
        {
            if (klocki[i].GetSideKlocekIsOn() == null)
            {
                isOk = false;
                break;
            }
        }

        return isOk;
    }

    /// <summary>
    /// FindObjectsOfType gathers only active objects present now, so objects of these types spawned
    /// later are not in these arrays.
    /// </summary>
    void Awake()
    {

        Debug.Log("graphics tier: " + QualitySettings.GetQualityLevel());
        
        //UI
        pillarSprites = FindObjectsOfType<InnePillarSprite>();

        edgeFills = FindObjectsOfType<EdgeFillContainer>();
        sideScripts = FindObjectsOfType<SideScript>();
        kostkas = FindObjectsOfType<KostkaScript>();
        klocki = FindObjectsOfType<KlocekScript>();

        //pair connectors
        pairConnectors = FindObjectsOfType<PairConnectorScript>();

        //selected
        selectedKloceksOnKostka = new List<KlocekScript>();

        //level animator script
        levelAnimator = GetComponent<LevelAnimator>();
        


        //collisions
        signPillarsOnSides = new List<SignPillarScript>();
        for (int i = 0; i < sideScripts.Length; i++)
        {
            // Pillars come from the whole subtree of each side's grandparent, not from the side
            // alone.
            SignPillarScript[] sidePillars = sideScripts[i].transform.parent.
                parent.
                GetComponentsInChildren<SignPillarScript>();
            for (int j = 0; j < sidePillars.Length; j++)
            {
                signPillarsOnSides.Add(sidePillars[j]);
            }
        }

        //zoom out a little, develop
        if (disableKlockiAppearenceForScreenshots)
        {
            Camera.main.orthographicSize = 17f;
        }
    }

    //only those from side
    public void CheckCollisionsInSingPillarsOnSides()
    {
        for (int i = 0; i < signPillarsOnSides.Count; i++)
        {
            signPillarsOnSides[i].CheckCollisionFromSignOnSide();
        }
    }

    //only those from kostka
    public void CheckCollisionsInSingPillarsOnKostkas()
    {
        for (int i = 0; i < signPillarsOnSides.Count; i++)
        {
            signPillarsOnSides[i].CheckCollision();
        }
    }

    /// <summary>
    /// Returns true at the first pillar that reports a collision, and false for an empty list.
    /// </summary>
    public bool IsCollisionsInSingPillarsOnSides()
    {
        bool isCollision = false;

        for (int i = 0; i < signPillarsOnSides.Count; i++)
        {
            isCollision = signPillarsOnSides[i].IsCollision();
            if (isCollision)
                break;
        }

        return isCollision;
    }

    /// <summary>
    /// Copied into DOTween.useSafeMode near the end of Start.
    /// </summary>
    public bool safeTweening = true;

    void Start()
    {
        // isLevel0 marks a scene started without the bootstrap; such a scene is redirected to
        // scene 0 and skips the level setup below.
        bool isLevel0 = false;
        Time.timeScale = 1f;

        //if bootstrap isnt loaded
        if (!BootstrapScript.Get())
        {
            FileBasedPrefs.SetInt("last_level", SceneManager.GetActiveScene().buildIndex);
            Time.timeScale = 0f;
            var pointLight = FindObjectOfType<MovingPointLightScript>();
            if(pointLight != null)
            {
                pointLight.KillTween();
            }
            DOTween.KillAll(false);
            SceneManager.LoadScene(0);
            
            isLevel0 = true;
        }

        // Scene 0 is never stored as last_level.
        if(SceneManager.GetActiveScene().buildIndex > 0)
        {
            FileBasedPrefs.SetInt("last_level", SceneManager.GetActiveScene().buildIndex);
        }

        if (!isLevel0)
        {
            //reveert button
            Transform t = Instantiate<Transform>(AssetsHolder.Get().revertKlocekButtonPrefab);

            // A helper group is spawned at 99999 on every axis, well away from the level, and its
            // arrows are shown and then hidden once.
            Transform arrowsPrefab = Instantiate<Transform>(AssetsHolder.Get().arrowsHelperGroupPrefab);
            arrowsPrefab.position = Vector3.one * 99999f;
            arrowsPrefab.GetComponent<ArrowsHelperGroup>().SetOriginalClickedSide(null);
            arrowsPrefab.GetComponent<ArrowsHelperGroup>().ShowArrows(true, 1f);
            arrowsPrefab.GetComponent<ArrowsHelperGroup>().ShowArrows(false, 1f);

            arrowsPrefab = null;

            for (int j = 0; j < pairConnectors.Length; j++)
            {
                pairConnectors[j].Init();
            }

            levelAnimator.AnimateLevelStart();

            UIScript.Get().HideStagingSwitchButton(); 

            for (int j = 0; j < kostkas.Length; j++)
            {
                // Each kostka gets a blink object at its position, parented to it so it follows
                // the kostka.
                Transform kostkaBlink = Instantiate<Transform>(AssetsHolder.Get().kostkaBlinkPrefab);
                kostkaBlink.position = kostkas[j].transform.position;
                kostkaBlink.parent = kostkas[j].transform;
            }
            // Only renderers existing now are affected; anything tagged BG keeps receiving
            // shadows.
            MeshRenderer[] meshRendererObjects = FindObjectsOfType<MeshRenderer>();
            for (int j = 0; j < meshRendererObjects.Length; j++)
            {
                if (!meshRendererObjects[j].CompareTag("BG"))
                {
                    meshRendererObjects[j].receiveShadows = false;
                }
            }

            // An open menu is closed and the click-handled flag reset; otherwise the menu button
            // is shown.
            if (UIScript.Get().IsMenuOpened())
            {
                UIScript.Get().ToggleMenu();
                LoadLevelInitScript.Get().SetClickHandled(false);
            }
            else
            {
                UIScript.Get().ShowMenuButton();
            }
            DOTween.useSafeMode = safeTweening;

            Application.targetFrameRate = 60;
        }
    }

    /// <summary>
    /// Staggers reverts by index: klocek i starts after i / 20 s, so index 0 at once, index 10 at
    /// 0.5 s and index 19 at 0.95 s. Staging klocki are skipped but still use up their index,
    /// leaving gaps in the timing.
    /// </summary>
    public void RevertAllKlocki()
    {
        for (int i = 0; i < klocki.Length; i++)
        {
            if (!klocki[i].IsOnStaging())
            {
                var klocek = klocki[i];
                StartCoroutine(RevertKlocekAfterLiftCO((i / 20.0f), klocek));
            }
        }
    }

    IEnumerator RevertKlocekAfterLiftCO(float delay, KlocekScript klocek)
    {
        yield return new WaitForSeconds(delay);
        klocek.RevertPosition();
    }

    /// <summary>
    /// Reverts every non-staging klocek at once after the delay, through RevertByButton rather than
    /// RevertPosition.
    /// </summary>
    IEnumerator RevertAllKlockiAfterLiftCO(float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < klocki.Length; i++)
        {
            if (!klocki[i].IsOnStaging())
            {
                klocki[i].RevertByButton();
            }
        }
    }

    /// <summary>
    /// Unlifts each klocek in the selected list directly, without going through kostkas; the list
    /// itself is left unchanged.
    /// </summary>
    public void DeselectSelectedKlocekOnKostkasEmergency()
    {
        for (int i = 0; i < selectedKloceksOnKostka.Count; i++)
        {
            Debug.Log("DeselectSelectedKlocekOnKostkasEmergency");
            selectedKloceksOnKostka[i].SetLifted(false, false);
        }
    }

    public void DeselectSelectedKlocekOnKostkas()
    {
        for (int i = 0; i < kostkas.Length; i++)
        {
            kostkas[i].DeselectSelectedKloceksIfAny();
        }
    }

    /// <summary>
    /// The same klocek can be added more than once, as nothing checks for duplicates.
    /// </summary>
    public void AddSelectedKlocekOnKostka(KlocekScript klocekIn)
    {
        //used to clear selection
        if (klocekIn == null)
        {
            selectedKloceksOnKostka.Clear();
        }

        else
        {
            selectedKloceksOnKostka.Add(klocekIn);
        }
    }

    //used on deselect
    public void ClearSelectedKlocekOnKostkas()
    {
        selectedKloceksOnKostka.Clear();
    }

    /// <summary>
    /// Hands out the live list, so callers see and can change the stored selection.
    /// </summary>
    public List<KlocekScript> GetSelectedKloceksOnKostka()
    {
        return selectedKloceksOnKostka;
    }

    public void UpdateSideScriptsFacingDirections()
    {
        for (int i = 0; i < sideScripts.Length; i++)
        {
            sideScripts[i].UpdateFacingDirection();
        }
    }

    /// <summary>
    /// Only edges whose IsOn is true are animated, over 0.2 s; non-flexi edges return at once
    /// inside AnimateFlexiOut.
    /// </summary>
    public void AnimateFlexiEdgesOut()
    {
        for (int i = 0; i < edgeFills.Length; i++)
        {
            if (edgeFills[i].IsOn())
            {
                edgeFills[i].AnimateFlexiOut(0.2f);
            }
        }
    }

    /// <summary>
    /// Edges grow back over rotationTime, and each one only if its forward direction is aligned
    /// with an allowed axis.
    /// </summary>
    public void AnimateFlexiEdgesIn(float rotationTime)
    {
        for (int i = 0; i < edgeFills.Length; i++)
        {
            if (edgeFills[i].IsOn())
            {
                edgeFills[i].AnimateFlexiIn(rotationTime);
            }
        }
    }

    /// <summary>
    /// Compares instance IDs to skip the caller's transform and stops at the first other kostka
    /// whose children are rotating or snapping; with no other kostkas it returns false.
    /// </summary>
    bool IsAnyKostkaRotating(Transform callerIn)
    {
        bool isRot = false;
        for (int i = 0; i < kostkas.Length; i++)
        {
            if (!kostkas[i].transform.GetInstanceID().Equals(callerIn.GetInstanceID()))
            {
                isRot = kostkas[i].IsAnyChildRotatingOrSnappingFromParentKostka();
                if (isRot)
                    break;
            }
        }

        return isRot;
    }

    /// <summary>
    /// Same refresh as UpdatePairConnections but without the rotation guard, so it always runs the
    /// finish check.
    /// </summary>
    public void UpdatePairConnectionsOnlyBreak()
    {
        for (int i = 0; i < klocki.Length; i++)
        {
            klocki[i].CheckPairConnections();
        }
        for (int i = 0; i < kostkas.Length; i++)
        {
            kostkas[i].CheckPairConnections();
        }
        CheckLevelFinished();
    }

    /// <summary>
    /// Does nothing, including the finish check, while any kostka other than callerIn is rotating
    /// or snapping.
    /// </summary>
    public void UpdatePairConnections(Transform callerIn)
    {
        if (IsAnyKostkaRotating(callerIn))
        {
            return;
        }

        for (int i = 0; i < klocki.Length; i++)
        {
            klocki[i].CheckPairConnections();
        }
        for (int i = 0; i < kostkas.Length; i++)
        {
            kostkas[i].CheckPairConnections();
        }
        CheckLevelFinished();
    }

    public void NextLevel()
    {
        FileBasedPrefs.SetInt("random", 222);
        // level_progress is set to buildIndex - 1 (e.g. build index 5 stores 4), and only when the
        // stored value is not larger, so it never decreases; the same value goes to CloudSaveIOS
        // when present.
        if (FileBasedPrefs.GetInt("level_progress", 0) <= SceneManager.GetActiveScene().buildIndex + 1 - 2)
        {
            FileBasedPrefs.SetInt("level_progress", SceneManager.GetActiveScene().buildIndex + 1 - 2);
            if (CloudSaveIOS.Get() != null)
            {
                CloudSaveIOS.Get().SendValueToCloud(SceneManager.GetActiveScene().buildIndex + 1 - 2);
            }
            // to cloudsave
        }
        // Time is frozen and all tweens are killed before the load, as in PrevLevel and the R key.
        Time.timeScale = 0f;
        DOTween.KillAll(false);
        var nextIndex = SceneManager.GetActiveScene().buildIndex + 1;

        //warn: custom logic here, might change some logic
        bool isBootstrap = false;
        // When the next level would be level_select, play wraps around to level "1a" instead.
        if (MadLevelManager.MadLevel.GetNextLevelName().Equals("level_select"))
        {
            isBootstrap = true;
        }

        if (isBootstrap)
        {
            MadLevelManager.MadLevel.LoadLevelByName("1a");
            return;
        }

        MadLevelManager.MadLevel.LoadNext();
    }

    public void PrevLevel()
    {
        Time.timeScale = 0f;
        DOTween.KillAll(false);
        MadLevelManager.MadLevel.LoadPrevious();
    }

    public bool isTrailer2;

    public bool isStagingSwitch;

    /// <summary>
    /// Debug keys are read only when isTrailer2 is set: R reloads the scene, C reverts all klocki,
    /// and N and P move to the next or previous level.
    /// </summary>
    void Update()
    {
        if (isTrailer2)
        {
            HandleKeyboard();
        }
    }

    void HandleKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            Time.timeScale = 0f;
            DOTween.KillAll(false);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            Get().RevertAllKlocki();
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            NextLevel();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            PrevLevel();
        }
    }
}
