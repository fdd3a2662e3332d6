/*
 * Links matching connectors on neighbouring blocks with animated bars and tracks whether each
 * connector is solved. CheckConnection clears the per-side flags and casts a fixed pattern of
 * rays. For each candidate of the same pair type, it asks that candidate to run CheckBack, which
 * casts its own pattern and reports whether it finds this connector again; a confirmed match
 * connects both ends. CreateConnectionBar grows bars, and SetConnected(false),
 * AnimateDestroyConnectionBar, DestroyConnectionBar and DestroyConnectionBarCO shrink and destroy
 * them in that order. Awake must run before Init and any check, since every later call uses the
 * components it caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class PairConnectorScript : MonoBehaviour
{
    /// <summary>
    /// Set by a match found during a check or a back check; CheckConnection clears it before
    /// casting and compares it with its earlier value to detect a newly made connection.
    /// </summary>
    bool isConnected;

    /// <summary>
    /// Child sign; receives the pair type in Init and the connected state on every SetConnected
    /// call.
    /// </summary>
    SignScript sign;

    /// <summary>
    /// Compared for equality with each candidate's type, so only connectors of the same type can
    /// link; serialized so a value set through SetPairType in the editor is kept.
    /// </summary>
    [SerializeField] [HideInInspector] EPairType pairType;

    /// <summary>
    /// Cached in Awake; while it is disabled, CheckConnection disconnects without casting any rays.
    /// </summary>
    BoxCollider collider;

    /// <summary>
    /// Bars created by CreateConnectionBar for the outer and corner sides; after Destroy they
    /// compare equal to null through Unity's object equality, so the null checks below also skip
    /// bars already destroyed.
    /// </summary>
    Transform connectionBarOuterShell = null;
    Transform connectionBarCornerShell = null;

    /// <summary>
    /// Length of the rays cast straight out from the connector; Init raises it to 2.0 when
    /// isOnSingleRotationKostka is set, while the side rays stay at 1.0.
    /// </summary>
    float raycastSearchDistance = 1.5f;

    public Vector3 lastDirection; 

    /// <summary>
    /// Child markers whose up axes define the two sides; a ray direction that rounds onto one of
    /// them selects that side in CreateConnectionBar. outerCorner can be null when no such child
    /// exists.
    /// </summary>
    OuterShellScript outerShell;
    OuterCornerScript outerCorner;

    /// <summary>
    /// Per-side results of the latest check; IsSolved reads them, and CheckConnection clears both
    /// before casting.
    /// </summary>
    public bool isConnectedOuter;
    public bool isConnectedCorner;

    public bool isOnSingleRotationKostka;

    /// <summary>
    /// Chooses the ray pattern: false casts along up only, true casts along -right and then along
    /// up. Flipped by ToggleCorner.
    /// </summary>
    [SerializeField]
    public bool isCorner = false;

    /// <summary>
    /// When true, a match in CheckBackHitsForConnection also needs this connector and the candidate
    /// to pass IsVisible.
    /// </summary>
    bool switchBehaviour = false;

    /// <summary>
    /// True while a bar on that side is shrinking before destruction; this stops a second shrink
    /// from starting and tells CreateConnectionBar the bar must be replaced. DestroyConnectionBarCO
    /// or CreateConnectionBar clears it.
    /// </summary>
    bool isKillingOuterShell;
    bool isKillingCornerShell;

    void Awake()
    {
        collider = GetComponent<BoxCollider>();
        sign = GetComponentInChildren<SignScript>();
        outerShell = GetComponentInChildren<OuterShellScript>();
        outerCorner = GetComponentInChildren<OuterCornerScript>();

        // The mode is decided only here, so adding or removing that component later does not
        // change this connector.
        if (FindObjectOfType<PairConnectorsSwitchBehaviour>() != null)
        {
            switchBehaviour = true;
        }
    }

    public void Init()
    {
        // Resets the sign and starts shrinking any bar left over before the type is applied.
        SetConnected(false);
        sign.SetPairType(pairType);

        if (isOnSingleRotationKostka)
        {
            raycastSearchDistance = 2.0f;
        }
    }

    public bool IsSolved()
    {
        // A corner connector counts as solved only when both of its sides are linked; a plain one
        // needs only the outer side.
        if (isCorner)
        {
            return isConnectedCorner && isConnectedOuter;
        }

        return isConnectedOuter;
    }

    /// <summary>
    /// Raycasts ignore disabled colliders, so disabling this also hides the connector from other
    /// connectors' searches.
    /// </summary>
    public void EnableCollider(bool state)
    {
        collider.enabled = state;
    }

    /// <summary>
    /// Passing true only updates the sign; CreateConnectionBar adds the bars. Passing false also
    /// starts shrinking each existing bar that is not already shrinking and clears that side's
    /// flag.
    /// </summary>
    public void SetConnected(bool state)
    {
        sign.SetConnected(state);

        if (!state)
        {
            if (connectionBarOuterShell != null)
            {
                if (!isKillingOuterShell)
                {
                    isKillingOuterShell = true;
                    connectionBarOuterShell.DOKill();
                    AnimateDestroyConnectionBar(connectionBarOuterShell.transform);
                    isConnectedOuter = false;
                }
            }

            if (connectionBarCornerShell != null)
            {
                if (!isKillingCornerShell)
                {
                    isKillingCornerShell = true;
                    connectionBarCornerShell.DOKill();
                    AnimateDestroyConnectionBar(connectionBarCornerShell.transform, true);
                    isConnectedCorner = false;
                }
            }
        }
    }

    public void SetPairType(EPairType pairTypeIn)
    {
        pairType = pairTypeIn;
    }

    public EPairType GetPairType()
    {
        return pairType;
    }

    public void ChangeSignInEditor()
    {
    }

    /// <summary>
    /// Switches between the single and double connector form. It expects direct children carrying
    /// OuterCornerScript and PairConnectorMesh, shows or hides the corner marker, loads the
    /// matching mesh from Resources and turns the mesh about z.
    /// </summary>
    public void ToggleCorner()
    {
        // This local shadows the field, so the outerCorner cached in Awake is not updated here.
        OuterCornerScript outerCorner = null;
        PairConnectorMesh mesh = null;

        foreach (Transform t in transform)
        {
            if (t.GetComponent<OuterCornerScript>() != null)
            {
                outerCorner = t.GetComponent<OuterCornerScript>();
            }
            if (t.GetComponent<PairConnectorMesh>() != null)
            {
                mesh = t.GetComponent<PairConnectorMesh>();
            }
        }

        // The branch reads the old value: a corner becomes single with the marker hidden and the
        // mesh at 180 degrees, a single becomes a corner with the marker shown and the mesh at 270
        // degrees; the flag flips last.
        if (isCorner)
        {
            outerCorner.transform.gameObject.SetActive(false);
            Mesh meshOut = (Mesh)Resources.Load("Models/pair_connector_single", typeof(Mesh));
            mesh.GetComponent<MeshFilter>().sharedMesh = meshOut;
            mesh.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            outerCorner.transform.gameObject.SetActive(true);
            Mesh meshOut = (Mesh)Resources.Load("Models/pair_connector_double", typeof(Mesh));
            mesh.GetComponent<MeshFilter>().sharedMesh = meshOut;
            mesh.transform.localEulerAngles = new Vector3(0, 0, 270);
        }

        isCorner = !isCorner;
    }

    /// <summary>
    /// Assumes original conncectors got found to check for back
    /// </summary>
    bool CheckBack(PairConnectorScript originalConnector)
    {
        // Runs on the candidate another connector found. It casts the same pattern CheckConnection
        // uses and compares the connector it links to with originalConnector by transform instance
        // ID. Each link found here also connects this connector and grows its bar, through
        // CheckBackHitsForConnection.
        PairConnectorScript connectorToCheck = null;
        PairConnectorScript connectorHelper = null;

        bool sucess = false;

        // Plain connector: up first, then the forward side ray, then the back one, stopping at the
        // first direction that yields a match, so only that one candidate is compared with
        // originalConnector.
        if (!isCorner)
        {
            RaycastHit[] hitsUp = Physics.RaycastAll(transform.position, transform.up, raycastSearchDistance);
            connectorHelper = CheckBackHitsForConnection(hitsUp, transform.up, false);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            // Side rays start 0.75 along up and reach 1.0 sideways; at the origin with up (0,1,0)
            // and forward (0,0,1) they run from (0,0.75,0) to (0,0.75,1) and to (0,0.75,-1).
            RaycastHit[] hitsLeft = Physics.RaycastAll(transform.position + transform.up * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsRight = Physics.RaycastAll(transform.position + transform.up * 0.75f, -transform.forward, 1.0f);
            if (connectorHelper == null)
            {
                // The forward-side match passes true for growBiggerConnectorForOuterCorner, giving
                // a 0.6 bar instead of 0.35.
                connectorHelper = CheckBackHitsForConnection(hitsLeft, transform.up, true, true);
                if (connectorHelper != null)
                {
                    connectorToCheck = connectorHelper;
                }
            }

            if (connectorHelper == null)
            {
                connectorHelper = CheckBackHitsForConnection(hitsRight, transform.up, true);
                if (connectorHelper != null)
                {
                    connectorToCheck = connectorHelper;
                }
            }

            if (connectorToCheck != null)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }
        }
        else
        {
            // Corner connector: all six directions are tried without stopping, so several links
            // can be made in one call; connectorToCheck keeps the latest match, and sucess stays
            // true once any comparison hits originalConnector.
            RaycastHit[] hitsRight = Physics.RaycastAll(transform.position, -transform.right, raycastSearchDistance);
            if (connectorHelper == null)
            {
                connectorHelper = CheckBackHitsForConnection(hitsRight, -transform.right, false);
                if (connectorHelper != null)
                {
                    connectorToCheck = connectorHelper;
                }
            }

            if (connectorToCheck != null)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }

            RaycastHit[] hitsForwardThenRight = Physics.RaycastAll(transform.position + -transform.right * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsBackThenRight = Physics.RaycastAll(transform.position + -transform.right * 0.75f, -transform.forward, 1.0f);

            connectorHelper = CheckBackHitsForConnection(hitsForwardThenRight, -transform.right, true, true);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            if (connectorToCheck != null && !sucess)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }

            connectorHelper = CheckBackHitsForConnection(hitsBackThenRight, -transform.right, true);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            if (connectorToCheck != null && !sucess)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }

            RaycastHit[] hitsUpCorner = Physics.RaycastAll(transform.position, transform.up, raycastSearchDistance);
            connectorHelper = CheckBackHitsForConnection(hitsUpCorner, transform.up, false);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            if (connectorToCheck != null && !sucess)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }

            RaycastHit[] hitsCornerForward = Physics.RaycastAll(transform.position + transform.up * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsCornerBack = Physics.RaycastAll(transform.position + transform.up * 0.75f, -transform.forward, 1.0f);

            connectorHelper = CheckBackHitsForConnection(hitsCornerForward, transform.up, true, true);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            if (connectorToCheck != null)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }

            connectorHelper = CheckBackHitsForConnection(hitsCornerBack, transform.up, true);
            if (connectorHelper != null)
            {
                connectorToCheck = connectorHelper;
            }

            if (connectorToCheck != null && !sucess)
            {
                if (connectorToCheck.transform.GetInstanceID().Equals(originalConnector.transform.GetInstanceID()))
                {
                    sucess = true;
                }
            }
        }
        return sucess;
    }

    /// <summary>
    /// Casts a 100-unit ray from the main camera through this connector's screen position and
    /// returns true only when the nearest relevant hit is this connector. Hits arrive unordered, so
    /// the loop tracks the smallest distance: a nearer connector becomes the candidate, and a
    /// nearer inner cube clears it. Example: this connector at 6.0 and an inner cube at 4.5 give
    /// false.
    /// </summary>
    bool IsVisible()
    {
        Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
        RaycastHit[] hits = Physics.RaycastAll(ray, 100.0f);
        // 1000 is beyond the 100-unit ray, so the first relevant hit is always nearer.
        float closest = 1000;
        float dist = 1000;

        PairConnectorScript foundConnector = null;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag("PairConnector"))
            {
                PairConnectorScript p = hits[i].transform.GetComponent<PairConnectorScript>();
                if (p != null)
                {
                    if (hits[i].distance < closest)
                    {
                        dist = hits[i].distance;
                        foundConnector = p;
                        closest = hits[i].distance;
                    }
                }
            } else if (hits[i].transform.CompareTag("KostkaInnerCube"))
            {
                // its visible cube in the way
                InnerCubeScript p = hits[i].transform.GetComponent<InnerCubeScript>();
                if (p != null)
                {
                    if (hits[i].distance < closest)
                    {
                        dist = hits[i].distance;
                        closest = hits[i].distance;
                        if (foundConnector != null)
                        {
                            foundConnector = null;
                        }
                    }
                }
            }
        }

        if (foundConnector != null)
        {
            if (foundConnector.transform.GetInstanceID().Equals(transform.GetInstanceID()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Links directly to the first acceptable hit, without a back check, and returns it, or null
    /// when none qualifies.
    /// </summary>
    PairConnectorScript CheckBackHitsForConnection(RaycastHit[] hitsIn, Vector3 direction, bool isCornerCheck, bool growBiggerConnectorForOuterCorner = false)
    {
        PairConnectorScript connectorToCheck = null;

        for (int i = 0; i < hitsIn.Length; i++)
        {
            // A candidate must be tagged PairConnector, be another object with a different parent,
            // have the same pair type, and have a forward that MathHelper.CompareVectorsRoundTo
            // with argument 1 does not match to this connector's negated forward. Every such
            // tagged object needs a PairConnectorScript and a parent.
            if (hitsIn[i].transform.CompareTag("PairConnector"))
            {
                if (!hitsIn[i].transform.GetInstanceID().Equals(transform.GetInstanceID()))
                {
                    if (!hitsIn[i].transform.parent.GetInstanceID().Equals(transform.parent.GetInstanceID()))
                    {
                        if (hitsIn[i].transform.GetComponent<PairConnectorScript>().GetPairType().Equals(GetPairType()) &&
                        !MathHelper.CompareVectorsRoundTo(hitsIn[i].transform.forward, -transform.forward, 1))
                        {
                            // In switch mode the first acceptable hit ends the search whether or
                            // not both IsVisible checks pass, leaving the result null when they
                            // fail.
                            if (switchBehaviour)
                            {
                                if (IsVisible() && hitsIn[i].transform.GetComponent<PairConnectorScript>().IsVisible())
                                {
                                    connectorToCheck = hitsIn[i].transform.GetComponent<PairConnectorScript>();

                                    isConnected = true;
                                    SetConnected(true);
                                    CreateConnectionBar(direction, isCornerCheck, growBiggerConnectorForOuterCorner);
                                }

                                break;
                            }

                            connectorToCheck = hitsIn[i].transform.GetComponent<PairConnectorScript>();

                            isConnected = true;
                            SetConnected(true);
                            CreateConnectionBar(direction, isCornerCheck, growBiggerConnectorForOuterCorner);

                            break;
                        }
                    }
                }
            }
        }

        return connectorToCheck;
    }

    /// <summary>
    /// Uses the same candidate filter but links only when the candidate's CheckBack finds this
    /// connector again. A candidate that fails does not end the loop, so later hits on the same ray
    /// are tried; the first confirmed one links and stops.
    /// </summary>
    void CheckHitsForConnection(RaycastHit[] hitsIn, Vector3 direction, bool wasConnected, bool isCornerCheck, bool checkBack, bool growBiggerConnectorForOuterCorner = false)
    {
        for (int i = 0; i < hitsIn.Length; i++)
        {
            if (hitsIn[i].transform.CompareTag("PairConnector"))
            {
                if (!hitsIn[i].transform.GetInstanceID().Equals(transform.GetInstanceID()))
                {
                    if (!hitsIn[i].transform.parent.GetInstanceID().Equals(transform.parent.GetInstanceID()))
                    {
                        if (hitsIn[i].transform.GetComponent<PairConnectorScript>().GetPairType().Equals(GetPairType()) &&
                        !MathHelper.CompareVectorsRoundTo(hitsIn[i].transform.forward, -transform.forward, 1))
                        {
                            // With checkBack false this stays false, so no hit can link.
                            bool isCornerCorrect = false;

                            if (checkBack)
                            {
                                isCornerCorrect = hitsIn[i].transform.GetComponent<PairConnectorScript>().CheckBack(this);
                            }

                            if (isCornerCorrect)
                            {
                                isConnected = true;
                                SetConnected(true);
                                CreateConnectionBar(direction, isCornerCheck, growBiggerConnectorForOuterCorner);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    Vector3 GetRotationFromDirection(Vector3 direction)
    {
        return Vector3.one;
    }

    /// <summary>
    /// Marks each side whose up axis direction rounds onto and grows a bar there. Example:
    /// direction (0,1,0), outerShell up (0,1,0) and no corner match set isConnectedOuter, spawn a
    /// bar turned like the outer shell and scale its y to 0.35 over 0.5 s.
    /// </summary>
    public void CreateConnectionBar(Vector3 direction, bool isCornerCheck, bool growBiggerConnectorForOuterCorner = false)
    {
        bool inCorrectDirection = false;
        bool inCorrectDirectionCorner = false;

        float barHeight = 0.35f;

        if (outerCorner != null)
        {
            if (MathHelper.CompareVectorsRoundTo(direction, outerCorner.transform.up, 1))
            {
                isConnectedCorner = true;
                inCorrectDirectionCorner = true;
            }
        }

        if (MathHelper.CompareVectorsRoundTo(direction, outerShell.transform.up, 1))
        {
            isConnectedOuter = true;
            inCorrectDirection = true;
        }

        // An existing bar on the matched side is kept, avoiding a duplicate; one still retracting
        // finishes at once and is replaced. The other side's bar keeps its tween.
        if (inCorrectDirection && connectionBarOuterShell != null && !isKillingOuterShell)
            return;

        if (inCorrectDirectionCorner && connectionBarCornerShell != null && !isKillingCornerShell)
            return;

        // Completing the tween also fires its OnComplete, which queues the old bar for
        // destruction; the flag is cleared so the new bar is not treated as shrinking.
        if (inCorrectDirection && connectionBarOuterShell != null)
        {
            connectionBarOuterShell.DOKill(true);
            isKillingOuterShell = false;
        }

        if (inCorrectDirectionCorner && connectionBarCornerShell != null)
        {
            connectionBarCornerShell.DOKill(true);
            isKillingCornerShell = false;
        }

        // The bar is a child of this connector; when both sides match, the outer orientation is
        // used and both fields reference this one bar.
        var newConnectionBar = Instantiate(AssetsHolder.Get().outerShellConnectorPrefab, transform);

        if (inCorrectDirection)
        {
            // The local rotation assignment overrides the world rotation set just before it.
            newConnectionBar.rotation = outerShell.transform.rotation;
            newConnectionBar.localRotation = outerShell.transform.localRotation;
        }
        else if (inCorrectDirectionCorner)
        {
            newConnectionBar.rotation = outerCorner.transform.rotation;
            newConnectionBar.localRotation = outerCorner.transform.localRotation;
            newConnectionBar.position = outerCorner.transform.position;
        }

        if (growBiggerConnectorForOuterCorner)
        {
            barHeight = 0.6f;
        }

        // Only y is animated, from the prefab's scale to barHeight; x and z keep the prefab's
        // values.
        newConnectionBar.DOScale(new Vector3(newConnectionBar.transform.localScale.x, barHeight, newConnectionBar.transform. localScale.z), 0.5f);

        if (inCorrectDirection)
            connectionBarOuterShell = newConnectionBar;

        if (inCorrectDirectionCorner)
            connectionBarCornerShell = newConnectionBar;
    }

    /// <summary>
    /// Recomputes this connector's links from scratch; flags are cleared first so only matches
    /// found in this pass count. Afterwards a newly gained connection plays two sounds, no
    /// connection shrinks every bar, and a partial one shrinks only the bars on unmatched sides.
    /// </summary>
    public void CheckConnection(bool checkBack = true)
    {
        if (!collider.enabled)
        {
            isConnected = false;
            SetConnected(false);
            return;
        }

        // Captures the previous result before the reset, for the sound check below.
        bool wasConnected = true;
        if (!isConnected)
        {
            wasConnected = false;
        }

        isConnected = false;

        isConnectedCorner = false;
        isConnectedOuter = false;

        // Plain: the up ray, then the two side rays at 0.75 along up; the forward side gets the
        // 0.6 bar.
        if (!isCorner)
        {
            RaycastHit[] hitsUp = Physics.RaycastAll(transform.position, transform.up, raycastSearchDistance);
            CheckHitsForConnection(hitsUp, transform.up, wasConnected, false, checkBack);

            RaycastHit[] hitsForwardThenUp = Physics.RaycastAll(transform.position + transform.up * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsBackThenUp = Physics.RaycastAll(transform.position + transform.up * 0.75f, -transform.forward, 1.0f);

            CheckHitsForConnection(hitsForwardThenUp, transform.up, wasConnected, true, checkBack, true);
            CheckHitsForConnection(hitsBackThenUp, transform.up, wasConnected, true, checkBack);
        }
        else
        {
            // Corner: the same three rays along -right, then the same three along up.
            RaycastHit[] hitsRight = Physics.RaycastAll(transform.position, -transform.right, raycastSearchDistance);
            CheckHitsForConnection(hitsRight, -transform.right, wasConnected, false, checkBack);

            RaycastHit[] hitsForwardThenRight = Physics.RaycastAll(transform.position + -transform.right * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsBackThenRight = Physics.RaycastAll(transform.position + -transform.right * 0.75f, -transform.forward, 1.0f);

            CheckHitsForConnection(hitsForwardThenRight, -transform.right, wasConnected, true, checkBack, true);
            CheckHitsForConnection(hitsBackThenRight, -transform.right, wasConnected, true, checkBack);

            RaycastHit[] hitsUpCorner = Physics.RaycastAll(transform.position, transform.up, raycastSearchDistance);
            CheckHitsForConnection(hitsUpCorner, transform.up, wasConnected, false, checkBack);

            RaycastHit[] hitsCornerForward = Physics.RaycastAll(transform.position + transform.up * 0.75f, transform.forward, 1.0f);
            RaycastHit[] hitsCornerBack = Physics.RaycastAll(transform.position + transform.up * 0.75f, -transform.forward, 1.0f);

            CheckHitsForConnection(hitsCornerForward, transform.up, wasConnected, true, checkBack, true);
            CheckHitsForConnection(hitsCornerBack, transform.up, wasConnected, true, checkBack);
        }

        // Sounds play only on the change from not connected to connected, not on each check that
        // stays connected.
        if (!wasConnected && isConnected)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound(AudioConfig.BEAM_LIGHT_UP, 0.1f, 1f, 0.2f);
            DarkTonic.MasterAudio.MasterAudio.PlaySound(AudioConfig.PAIR_CONNECTORS_SFX_2, 0.25f, 1f, 0f);
        }

        if (!isConnected)
        {
            SetConnected(false);
        }
        else
        {
            // A side left unmatched in this pass loses its bar while a matched side keeps its own.
            if (!isConnectedOuter && connectionBarOuterShell != null && !isKillingOuterShell)
            {
                connectionBarOuterShell.DOKill();
                AnimateDestroyConnectionBar(connectionBarOuterShell.transform);
            }

            if (!isConnectedCorner && connectionBarCornerShell != null && !isKillingCornerShell)
            {
                connectionBarCornerShell.DOKill();
                AnimateDestroyConnectionBar(connectionBarCornerShell.transform, true);
            }
        }
    }

    /// <summary>
    /// Shrinks the bar's y scale to 0 over 0.2 s with OutCirc easing, then hands it on; corner
    /// chooses which shrinking flag is cleared at the end.
    /// </summary>
    void AnimateDestroyConnectionBar(Transform connectionBarIn, bool corner = false)
    {
        connectionBarIn.DOKill();

        connectionBarIn.DOScale(new Vector3(connectionBarIn.localScale.x, 0, connectionBarIn.localScale.z), 0.2f).
            SetEase(Ease.OutCirc).
            OnComplete(() => DestroyConnectionBar(connectionBarIn, corner));
    }

    /// <summary>
    /// Called from the tween's OnComplete; the destruction itself runs in a coroutine.
    /// </summary>
    void DestroyConnectionBar(Transform connectionBarIn, bool corner)
    {
        connectionBarIn.DOKill();
        StartCoroutine(DestroyConnectionBarCO(connectionBarIn, corner));
    }

    /// <summary>
    /// Waits for the end of the frame, destroys the bar and clears the matching flag, after which
    /// CreateConnectionBar may build a new bar on that side.
    /// </summary>
    IEnumerator DestroyConnectionBarCO(Transform connectionBarIn, bool corner)
    {
        yield return new WaitForEndOfFrame();
        connectionBarIn.DOKill();
        Destroy(connectionBarIn.gameObject);

        if (corner)
        {
            isKillingCornerShell = false;
        }
        else
        {
            isKillingOuterShell = false;
        }
    }

    /// <summary>
    /// Maps each of the four pair types to its sign name; any other value gives string.Empty.
    /// </summary>
    public static string GetSignStringFromEnum(EPairType signIn)
    {
        string signName = string.Empty;
        switch (signIn)
        {
            case EPairType.CUBE:
                signName = "SignCube";
                break;

            case EPairType.PLUS:
                signName = "SignPlus";
                break;

            case EPairType.SPHERE:
                signName = "SignSphere";
                break;

            case EPairType.TRIANGLE:
                signName = "SignTriangle";
                break;
        }

        return signName;
    }
}
