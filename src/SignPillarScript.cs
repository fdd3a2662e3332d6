/*
 * Drives a shape sign (cube, sphere or triangle) that sits on a corner object. It takes its pair
 * type from the parent's KostkaCornerScript, sizes itself by shape, and casts a short ray along
 * its own right axis to find other tagged sign pillars around the same spot. CheckCollision and
 * CheckCollisionFromSignOnSide only record a result that IsCollision reports. The moving-side and
 * rotating checks register incompatible neighbours on both sides and push a small untagged clone
 * of each involved sign aside while hiding the real mesh. DestroyCollisionSign tweens clones back,
 * destroys them and reruns the last kind of check, so a clone reappears while the conflict lasts;
 * AnimatePairing plays a delayed pulse and returns to the pose captured in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class SignPillarScript : MonoBehaviour
{
    /// <summary>
    /// Base collider found among the children in Awake. It stays disabled until
    /// ActivateCollidersBase, and a disabled collider is not hit by other pillars' raycasts.
    /// </summary>
    private new Collider collider;
    /// <summary>
    /// Result of the last CheckCollision or CheckCollisionFromSignOnSide, read through IsCollision.
    /// </summary>
    private bool isCollision;

    /// <summary>
    /// Copied in Awake from the parent's KostkaCornerScript; it keeps the enum default when the
    /// parent has no such component or there is no parent.
    /// </summary>
    private EPairType signType;

    public bool rescale;

    /// <summary>
    /// Last same-type pillar found by CheckCollision; the triangle branch of AnimatePairing
    /// animates it as well.
    /// </summary>
    public SignPillarScript pairedSign;
    /// <summary>
    /// Set only through SetCollidedPairSign and cleared by DestroyCollisionSign.
    /// </summary>
    public SignPillarScript collidedPairSign;

    /// <summary>
    /// Captured in Start, after Awake has applied the shape scale, as the pose AnimatePairingBack
    /// tweens back to.
    /// </summary>
    private Vector3 originalScale;
    private Vector3 originalRotation;

    /// <summary>
    /// Shape flags. When several are set, Awake lets the sphere scale win over cube and triangle,
    /// while AnimatePairing checks cube first.
    /// </summary>
    public bool isCube;
    public bool isSphere;
    public bool isTriangle;

    /// <summary>
    /// True while the last moving-side or rotating check found an incompatible pillar, false after
    /// a check that found none.
    /// </summary>
    private bool isRotationCollision;

    private float scale = 4f;
    /// <summary>
    /// Radius given to the child SphereCollider in Awake.
    /// </summary>
    private float colliderScale = 0.35f;
    private Transform collisionSign;

    /// <summary>
    /// World-space offsets added to the pillar position when a rotating-check clone is tweened
    /// away. The four side offsets are 0.8 long with a 0.05 drop, and up lifts by 0.7.
    /// </summary>
    private Vector3 leftDown = new Vector3(-0.8f, -0.05f, 0f);
    private Vector3 leftUp = new Vector3(0f, -0.05f, 0.8f);

    private Vector3 originalLocalPosition;

    private Vector3 rightDown = new Vector3(0f, -0.05f, -0.8f);
    private Vector3 rightUp = new Vector3(0.8f, -0.05f, 0f);
    /// <summary>
    /// At most one clone per pillar. While this is non-null both MoveAway methods do nothing, and
    /// the real mesh is hidden unless rendererDisabled is set.
    /// </summary>
    private Transform collisionSignClone;

    private Vector3 up = new Vector3(0f, 0.7f, 0f);
    /// <summary>
    /// Remembers which of the two clone-spawning checks ran last, so DestroyCloneSign repeats the
    /// same one.
    /// </summary>
    private bool isMovingSide;
    /// <summary>
    /// Incompatible pillars met by the moving-side or rotating checks. Entries are added on both
    /// sides of each pair and cleared only when this pillar's clone is destroyed.
    /// </summary>
    public List<SignPillarScript> collidedPairSigns;
    /// <summary>
    /// When true, this script never enables or disables the pillar's MeshRenderer.
    /// </summary>
    public bool rendererDisabled;

    private void Awake()
    {
        if (transform.parent != null && transform.parent.GetComponent<KostkaCornerScript>() != null)
        {
            this.signType = transform.parent.GetComponent<KostkaCornerScript>().GetPairType();
        }

        collidedPairSigns = new List<SignPillarScript>();
        this.collider = GetComponentInChildren<Collider>();
        // Starts disabled so other pillars' raycasts ignore this one until ActivateCollidersBase
        // is called.
        this.collider.enabled = false;
        // The checks only accept hits whose transform has this tag. Clones also receive it through
        // their own Awake, and the InitializeClone methods then undo it.
        this.gameObject.tag = "SignPillar";
        gameObject.layer = LayerMask.NameToLayer("ColliderBase");

        if (transform.parent != null)
        {
            // Either side of the 0.26 parent-scale test gives triangle 3.3, cube 3.9 and sphere
            // 4.4. With several flags set, the last assignment (sphere) wins.
            if (transform.parent.localScale.x <= 0.26f)
            {
                if (isTriangle)
                {
                    transform.localScale = Vector3.one * 3.3f;
                }

                if (isCube)
                {
                    transform.localScale = Vector3.one * 3.9f;
                }

                if (isSphere)
                {
                    transform.localScale = Vector3.one * 4.4f;
                }
            }
            else
            {
                if (isTriangle)
                {
                    transform.localScale = Vector3.one * 3.3f;
                }

                if (isCube)
                {
                    transform.localScale = Vector3.one * 3.9f;
                }

                if (isSphere)
                {
                    transform.localScale = Vector3.one * 4.4f;
                }
            }

            GetComponentInChildren<SphereCollider>().radius = colliderScale;
        }
    }

    /// <summary>
    /// Ignores duplicates, so a pair found again by a repeated check is stored once.
    /// </summary>
    public void AddCollidedPairSign(SignPillarScript signIn)
    {
        if (!this.collidedPairSigns.Contains(signIn))
        {
            this.collidedPairSigns.Add(signIn);
        }
    }

    public void RemoveCollidedPairSign(SignPillarScript signIn)
    {
        if (this.collidedPairSigns.Contains(signIn))
        {
            this.collidedPairSigns.Remove(signIn);
        }
    }

    public void InitializeCloneForCollisionMovingSide()
    {
        transform.localScale = Vector3.one * 0.8f;
        originalLocalPosition = transform.localPosition;
        gameObject.tag = "Untagged";
        this.GetComponentInChildren<MeshRenderer>().gameObject.tag = "Untagged";
        gameObject.layer = LayerMask.NameToLayer("Default");
        GetComponentInChildren<MeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Default");
        this.GetComponentInChildren<SphereCollider>().enabled = false;
    }

    /// <summary>
    /// Same setup as InitializeCloneForCollisionMovingSide, used for clones created by the rotating
    /// check.
    /// </summary>
    public void InitializeCloneForCollision()
    {
        transform.localScale = Vector3.one * 0.8f;
        originalLocalPosition = transform.localPosition;
        gameObject.tag = "Untagged";
        this.GetComponentInChildren<MeshRenderer>().gameObject.tag = "Untagged";
        gameObject.layer = LayerMask.NameToLayer("Default");
        GetComponentInChildren<MeshRenderer>().gameObject.layer = LayerMask.NameToLayer("Default");
        this.GetComponentInChildren<SphereCollider>().enabled = false;
    }

    /// <summary>
    /// Runs after Awake, so the captured scale already includes the shape scale.
    /// </summary>
    private void Start()
    {
        originalScale = transform.localScale;
        originalRotation = transform.localEulerAngles;
    }

    public bool CompareSignType(EPairType signTypeIn)
    {
        return signType.Equals(signTypeIn);
    }

    /// <summary>
    /// Finds pillars of another pair type overlapping this one and spawns displaced clones for this
    /// pillar and each of them. The reference ancestor for directions is three levels up.
    /// </summary>
    public void CheckCollisionOnMovableSide()
    {
        isMovingSide = true;
        // Ray segment of length 0.5 centred on the pillar along its right axis: for a pillar at
        // the origin with right (1,0,0) it runs from (0.25,0,0) to (-0.25,0,0).
        var hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
        Debug.DrawRay(transform.position + transform.right * 0.25f, -transform.right, Color.black, 1);
        var wasAnyNotCompatible = false;
        var notCompatiblePosition = Vector3.zero;
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag("SignPillar"))
            {
                // The hit collider is a child of a pillar, so its parent is compared with this
                // transform to skip our own collider. Only other pair types are registered, and
                // each registration is mirrored on the other pillar.
                if (!hits[i].transform.parent.transform.GetInstanceID().Equals(this.transform.GetInstanceID()) &&
                    !hits[i].transform.parent.GetComponent<SignPillarScript>().CompareSignType(signType))
                {
                    wasAnyNotCompatible = true;
                    notCompatiblePosition = hits[i].transform.parent.position;
                    AddCollidedPairSign(hits[i].transform.parent.GetComponent<SignPillarScript>());
                    hits[i].transform.parent.GetComponent<SignPillarScript>().AddCollidedPairSign(this);
                }
            }
        }

        if (wasAnyNotCompatible)
        {
            var startCubePosition = Vector3.zero;
            var secondCubePosition = Vector3.zero;
            // A partner ancestor position is passed only when the accumulated list holds exactly
            // one pillar; otherwise Vector3.zero is passed.
            if (collidedPairSigns.Count == 1)
            {
                startCubePosition = collidedPairSigns[0].transform.parent.parent.parent.position;
                secondCubePosition = transform.parent.parent.parent.position;
            }

            // This pillar and every collided pillar try to spawn a clone; calls on a pillar that
            // already has one do nothing.
            MoveAwayFromCollisionOnMovingSide(startCubePosition);
            for (var i = 0; i < collidedPairSigns.Count; i++)
            {
                collidedPairSigns[i].MoveAwayFromCollisionOnMovingSide(transform.parent.parent.parent.position);
            }

            if (isRotationCollision)
            {
                return;
            }

            isRotationCollision = true;
        }
        else
        {
            isRotationCollision = false;
        }
    }

    /// <summary>
    /// Same flow as CheckCollisionOnMovableSide, but the reference ancestor is four levels up and
    /// clones move by the fixed offsets chosen in DetectTargetCollisionPositionOnRotatingKostka.
    /// </summary>
    public void CheckCollisionOnRotatingKostka()
    {
        isMovingSide = false;
        var hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
        Debug.DrawRay(transform.position + transform.right * 0.25f, -transform.right, Color.black, 1);
        var wasAnyNotCompatible = false;
        var notCompatiblePosition = Vector3.zero;
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag("SignPillar"))
            {
                if (!hits[i].transform.parent.transform.GetInstanceID().Equals(this.transform.GetInstanceID()) &&
                    !hits[i].transform.parent.GetComponent<SignPillarScript>().CompareSignType(signType))
                {
                    wasAnyNotCompatible = true;
                    notCompatiblePosition = hits[i].transform.parent.position;
                    AddCollidedPairSign(hits[i].transform.parent.GetComponent<SignPillarScript>());
                    hits[i].transform.parent.GetComponent<SignPillarScript>().AddCollidedPairSign(this);
                }
            }
        }

        if (wasAnyNotCompatible)
        {
            var startCubePosition = Vector3.zero;
            var secondCubePosition = Vector3.zero;
            if (collidedPairSigns.Count == 1)
            {
                startCubePosition = collidedPairSigns[0].transform.parent.parent.parent.parent.position;
                secondCubePosition = transform.parent.parent.parent.parent.position;
            }

            MoveAwayFromCollisionOnRotatingKostka(startCubePosition);
            for (var i = 0; i < collidedPairSigns.Count; i++)
            {
                collidedPairSigns[i].MoveAwayFromCollisionOnRotatingKostka(transform.parent.parent.parent.parent
                    .position);
            }

            if (isRotationCollision)
            {
                return;
            }

            isRotationCollision = true;
        }
        else
        {
            isRotationCollision = false;
        }
    }

    /// <summary>
    /// Spawns the displaced clone for the moving-side case. The direction is computed first, from
    /// the real pillar's hierarchy.
    /// </summary>
    public void MoveAwayFromCollisionOnMovingSide(Vector3 secondCubePosition)
    {
        if (collisionSignClone == null)
        {
            var directionToSet =
                DetectTargetCollisionPositionOnMovingSide(secondCubePosition);

            // Instantiated without a parent, so the copy's Awake sees no parent and skips the
            // pair-type and scale setup.
            collisionSignClone = Instantiate(transform);

            if (!rendererDisabled)
            {
                transform.GetComponentInChildren<MeshRenderer>().enabled = false;
            }

            collisionSignClone.position = transform.position;
            collisionSignClone.GetComponent<SignPillarScript>().InitializeCloneForCollisionMovingSide();
            // Reparenting comes after InitializeCloneForCollisionMovingSide, so the local position
            // recorded there is the value taken before the clone has a parent.
            collisionSignClone.parent = transform.parent;
            // World-space tween to the pillar position plus the direction plus 0.2 along the
            // clone's up, bouncing over 0.3 s.
            collisionSignClone.DOMove(transform.position + directionToSet + collisionSignClone.up * 0.2f, 0.3f).SetEase(Ease.OutBounce);
        }
    }

    public void MoveAwayFromCollisionOnRotatingKostka(Vector3 secondCubePosition)
    {
        if (collisionSignClone == null)
        {
            // The sound plays only when a new clone is actually created.
            MasterAudio.PlaySound(AudioConfig.LIFT_DOWN, 0.15f, 0.7f);
            var directionToSet =
                DetectTargetCollisionPositionOnRotatingKostka(secondCubePosition);

            collisionSignClone = Instantiate(transform);

            if (!rendererDisabled)
            {
                transform.GetComponentInChildren<MeshRenderer>().enabled = false;
            }

            collisionSignClone.position = transform.position;
            collisionSignClone.GetComponent<SignPillarScript>().InitializeCloneForCollision();
            collisionSignClone.parent = transform.parent;
            // No extra lift here; a zero direction leaves the clone at the pillar's own position.
            collisionSignClone.DOMove(transform.position + directionToSet, 0.3f).SetEase(Ease.OutBounce);
        }
    }

    /// <summary>
    /// Returns the direction the moving-side clone is pushed.
    /// </summary>
    private Vector3 DetectTargetCollisionPositionOnMovingSide(Vector3 secondCubePosition)
    {
        var directionToSet = Vector3.zero;

        var currentCubePosition =
            transform.parent.parent.parent.position - transform.position;
        var firstDirection = transform.parent.parent.parent.position - secondCubePosition;

        if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
        {
            directionToSet = leftUp * 1f;
        }

        if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
        {
            directionToSet = rightUp * 1f;
        }

        if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
        {
            directionToSet = rightDown * 1f;
        }

        if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
        {
            directionToSet = leftDown * 1f;
        }

        // The returned value is the unit vector from this pillar toward its third-level ancestor:
        // an offset of (0,-0.3,0.4) has length 0.5 and gives (0,-0.6,0.8).
        directionToSet = currentCubePosition.normalized;

        return directionToSet;
    }

    /// <summary>
    /// Chooses one of the fixed offsets from sign patterns of two vectors: pillar toward its
    /// fourth-level ancestor, and that ancestor away from the partner's ancestor.
    /// </summary>
    private Vector3 DetectTargetCollisionPositionOnRotatingKostka(Vector3 secondCubePosition)
    {
        var directionToSet = Vector3.zero;
        var currentCubePosition =
            transform.parent.parent.parent.parent.position - transform.position;

        // A non-zero partner position only arrives when the caller had exactly one collided
        // pillar; otherwise only the pillar's own vector decides.
        if (!secondCubePosition.Equals(Vector3.zero))
        {
            var firstDirection = transform.parent.parent.parent.parent.position - secondCubePosition;

            // Both vectors go through MathHelper.RoundVector with 1 before the sign tests.
            firstDirection = MathHelper.RoundVector(firstDirection, 1);
            currentCubePosition = MathHelper.RoundVector(currentCubePosition, 1);

            // Tests run in order and the first match returns. Each uses <= or >=, so a zero
            // component satisfies both signs and the earlier test wins.
            if (firstDirection.x <= 0f && firstDirection.y <= 0f && firstDirection.z >= 0f &&
                currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
            {
                directionToSet = leftDown * 1f;
                return directionToSet;
            }

            if (firstDirection.x >= 0f && firstDirection.y >= 0f && firstDirection.z <= 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y >= 0f && currentCubePosition.z <= 0f)
            {
                directionToSet = up;
                return directionToSet;
            }

            if (firstDirection.x >= 0f && firstDirection.y <= 0f && firstDirection.z <= 0f)
            {
                if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }

                if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }
            }

            // Example: firstDirection (-1,0,1) and current (-0.5,-0.5,0.3) fail the tests above
            // because current.z is positive or first.x is negative. This block accepts them, but
            // current.y is negative, so the second inner test returns leftDown.
            if (firstDirection.x <= 0f && firstDirection.y >= 0f && firstDirection.z >= 0f)
            {
                if (currentCubePosition.x <= 0f && currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = up;
                    return directionToSet;
                }

                if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = leftDown;
                    return directionToSet;
                }
            }

            if (MathHelper.Round(firstDirection.x, 1) == 0f && firstDirection.y >= 0f && firstDirection.z >= 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = up;
                return directionToSet;
            }

            
            if (MathHelper.Round(firstDirection.x, 1) == 0f && firstDirection.y >= 0f && firstDirection.z <= 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
            {
                directionToSet = rightDown;
                return directionToSet;
            }
            
            if (MathHelper.Round(firstDirection.x, 1) == 0f && firstDirection.y >= 0f && firstDirection.z <= 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = leftUp;
                return directionToSet;
            }
            
            if (firstDirection.x >= 0f && firstDirection.y >= 0f && MathHelper.Round(firstDirection.z, 1) == 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = up;
                return directionToSet;
            }

            if (firstDirection.x <= 0f && firstDirection.y <= 0f && MathHelper.Round(firstDirection.z, 1) == 0f && currentCubePosition.x <= 0f &&
                currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = leftDown;
                return directionToSet;
            }

            if (MathHelper.Round(firstDirection.x, 1) == 0f && firstDirection.y <= 0f && firstDirection.z <= 0f && currentCubePosition.x >= 0f &&
                currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
            {
                directionToSet = rightDown;
                return directionToSet;
            }

            if (firstDirection.x <= 0f && MathHelper.Round(firstDirection.y, 1) == 0f && firstDirection.z >= 0f)
            {
                if (currentCubePosition.x <= 0f && currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = leftDown * 1f;
                    return directionToSet;
                }

                if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = leftDown * 1f;
                    return directionToSet;
                }
            }

            if (firstDirection.x <= 0f && MathHelper.Round(firstDirection.y, 1) == 0f && firstDirection.z <= 0f)
            {
                if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }

                if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }
            }

            if (firstDirection.x >= 0f && MathHelper.Round(firstDirection.y, 1) == 0f && firstDirection.z >= 0f)
            {
                if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = leftUp * 1f;
                    return directionToSet;
                }
            }

            if (firstDirection.x >= 0f && MathHelper.Round(firstDirection.y, 1) == 0f && firstDirection.z <= 0f)
            {
                if (currentCubePosition.x >= 0f && currentCubePosition.y >= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }

                if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
                {
                    directionToSet = rightDown * 1f;
                    return directionToSet;
                }
            }

            // Reached only when every earlier pattern failed.
            if (firstDirection.x >= 0f && MathHelper.Round(firstDirection.y, 1) == 0f && MathHelper.Round(firstDirection.z, 1) == 0f)
            {
                Debug.Log("RIGHT UP");
                if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
                {
                    directionToSet = rightUp * 1f;
                    return directionToSet;
                }
            }
        }
        else
        {
            // Without a single partner only the pillar's own vector decides. For example,
            // (0.3,0.2,0.1) matches the all-non-negative case and returns up.
            if (currentCubePosition.x <= 0f && currentCubePosition.y <= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = leftDown * 1f;
                return directionToSet;
            }

            if (currentCubePosition.x >= 0f && currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = up;
                return directionToSet;
            }

            if (currentCubePosition.x <= 0f && currentCubePosition.y >= 0f && currentCubePosition.z >= 0f)
            {
                directionToSet = up;
                return directionToSet;
            }

            if (currentCubePosition.x >= 0f && currentCubePosition.y <= 0f && currentCubePosition.z <= 0f)
            {
                directionToSet = rightDown * 1f;
                return directionToSet;
            }
        }

        // No pattern matched, so Vector3.zero is returned and the clone is tweened to where the
        // pillar already is.
        return directionToSet;
    }

    public void SetCollidedPairSign(SignPillarScript pair)
    {
        collidedPairSign = pair;
    }

    /// <summary>
    /// OnComplete target of the return tween. It destroys the clone, forgets the collided pillars,
    /// shows the real mesh again and reruns the last kind of check; if the conflict still exists, a
    /// new clone is spawned at once.
    /// </summary>
    private void DestroyCloneSign()
    {
        if (collisionSignClone != null)
        {
            // Kills tweens still running on the clone before destroying it.
            collisionSignClone.DOKill();
            Destroy(collisionSignClone.gameObject);
            collisionSignClone = null;
            collidedPairSigns.Clear();
        }

        if (!rendererDisabled)
        {
            transform.GetComponentInChildren<MeshRenderer>().enabled = true;
        }

        if (isMovingSide)
        {
            CheckCollisionOnMovableSide();
        }
        else
        {
            CheckCollisionOnRotatingKostka();
        }
    }

    /// <summary>
    /// Sends this pillar's clone back to its recorded local position over 0.3 s and destroys it
    /// when the tween ends. With destroyBack, each collided pillar is told the same with false, so
    /// the call goes one level out and never returns here.
    /// </summary>
    public void DestroyCollisionSign(bool destroyBack = true)
    {
        if (collisionSignClone != null)
        {
            collisionSignClone.DOLocalMove(originalLocalPosition, 0.3f).SetEase(Ease.OutQuint)
                .OnComplete(DestroyCloneSign);
        }

        if (destroyBack)
        {
            // The list is still full at this point; it is cleared later, in DestroyCloneSign.
            for (var i = 0; i < collidedPairSigns.Count; i++)
            {
                collidedPairSigns[i].DestroyCollisionSign(false);
            }
        }

        collidedPairSign = null;
    }

    /// <summary>
    /// Starts as a collision and only clears it for a same-type hit seen before any other-type hit.
    /// Hits [same] give false with pairedSign set; [same, other] or [other, same] give true; no
    /// hits give true. pairedSign is the last same-type hit.
    /// </summary>
    public void CheckCollision()
    {
        isCollision = true;
        pairedSign = null;
        var hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
        Debug.DrawRay(transform.position + transform.right * 0.25f, -transform.right, Color.black, 1f);
        var wasAnyNotCompatible = false;
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag("SignPillar"))
            {
                if (!hits[i].transform.parent.transform.GetInstanceID().Equals(transform.GetInstanceID()))
                {
                    if (hits[i].transform.parent.GetComponent<SignPillarScript>().CompareSignType(signType))
                    {
                        pairedSign = hits[i].transform.parent.GetComponent<SignPillarScript>();
                        if (!wasAnyNotCompatible)
                        {
                            isCollision = false;
                        }
                    }
                    else
                    {
                        isCollision = true;
                        wasAnyNotCompatible = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks for corner objects on the ray instead of pillars, starting from no collision. A
    /// foreign corner sets a collision unless either corner has neverCollide, which resets both
    /// flags. The result depends on hit order: a normal corner A and a neverCollide corner B give
    /// false for [A, B] and true for [B, A].
    /// </summary>
    public void CheckCollisionFromSignOnSide()
    {
        isCollision = false;
        pairedSign = null;
        var hits = Physics.RaycastAll(transform.position + transform.right * 0.25f, -transform.right, 0.5f);
        Debug.DrawRay(transform.position + transform.right * 0.25f, -transform.right, Color.green, 1f);
        var wasAnyNotCompatible = false;
        for (var i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.CompareTag("KostkaCorner"))
            {
                if (!hits[i].transform.GetInstanceID().Equals(transform.parent.transform.GetInstanceID()))
                {
                    if (hits[i].transform.GetComponent<KostkaCornerScript>().neverCollide
                        || transform.parent.GetComponent<KostkaCornerScript>().neverCollide)
                    {
                        wasAnyNotCompatible = false;
                        isCollision = false;
                    }
                    else if (!wasAnyNotCompatible)
                    {
                        isCollision = true;
                        wasAnyNotCompatible = true;
                    }
                }
                else
                {
                    // Our own parent corner never sets a collision.
                    if (!wasAnyNotCompatible)
                    {
                        isCollision = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits, then plays the two pairing sounds. With pitch 1 the derived arguments of the first
    /// call are 0.15 and 1.5.
    /// </summary>
    IEnumerator PlaySFX(float delay, float pitch)
    {
        yield return new WaitForSeconds(delay);
        MasterAudio.PlaySound(AudioConfig.PILLAR_SIGN_PAIR, 0.2f - pitch/20f, 1f + pitch/2f, 0.2f);
        MasterAudio.PlaySound(AudioConfig.PAIR_CONNECTORS_SFX_2, 0.25f, 1f);
    }
    
    /// <summary>
    /// Scales the sign up by 1.4 and, for cube and triangle, adds a 90 degree local turn. The
    /// sequence and the sound both wait 0.5 s plus extraDelay. The 1.4 factor applies to the
    /// current scale, but AnimatePairingBack returns to the scale captured in Start.
    /// </summary>
    public void AnimatePairing(bool animateBack = true, float extraDelay = 0f, float pitch = 1f)
    {
        var delay = 0.5f;
        var sequence = DOTween.Sequence();
        StartCoroutine(PlaySFX(delay + extraDelay, pitch));
        
        if (isCube)
        {
            sequence.Append(transform.DOScale(transform.localScale * 1.4f, 0.15f).SetEase(Ease.InQuad));
            sequence.Append(transform
                .DOLocalRotate(
                    new Vector3(90f, 0f, 0f), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad));
        }
        else if (isSphere)
        {
            sequence.Append(transform.DOScale(transform.localScale * 1.4f, 0.3f).SetEase(Ease.InQuad));
        }
        else if (isTriangle)
        {
            sequence.Append(transform.DOScale(transform.localScale * 1.4f, 0.15f).SetEase(Ease.InQuad));
            sequence.Append(transform
                .DOLocalRotate(
                    new Vector3(0f, 0f, 90f), 0.2f, RotateMode.LocalAxisAdd).SetEase(Ease.InQuad));

            // Only the triangle branch animates its paired sign. It passes false so that sign does
            // not call back, which avoids an endless exchange.
            if (pairedSign != null && animateBack)
            {
                pairedSign.AnimatePairing(false, 0f, 1f);
            }
        }
            
        // The delay is set on the whole sequence, so the steps start together with the delayed
        // sound.
        sequence.OnComplete(AnimatePairingBack).SetDelay(delay + extraDelay);
    }

    /// <summary>
    /// Tweens rotation and scale back over 0.3 s; the renderer check runs once the scale tween
    /// ends.
    /// </summary>
    private void AnimatePairingBack()
    {
        transform.DOLocalRotate(originalRotation, 0.3f).SetEase(Ease.OutQuad);
        transform.DOScale(originalScale, 0.3f).SetEase(Ease.OutQuad).OnComplete(DisableRenderer);
    }

    /// <summary>
    /// Hides the mesh only when the third-level ancestor has a KlocekScript whose GetNadKlocek() is
    /// not lifted. Without that component the mesh stays visible.
    /// </summary>
    private void DisableRenderer()
    {
        if (transform.parent.parent.parent.GetComponent<KlocekScript>() != null &&
            !transform.parent.parent.parent.GetComponent<KlocekScript>().GetNadKlocek().IsLifted() &&
            !rendererDisabled)
        {
            transform.GetComponentInChildren<MeshRenderer>().enabled = false;
        }
    }

    /// <summary>
    /// Reflects only the last CheckCollision or CheckCollisionFromSignOnSide; the clone-spawning
    /// checks do not change it.
    /// </summary>
    public bool IsCollision()
    {
        return isCollision;
    }

    /// <summary>
    /// Lets other pillars' raycasts hit this pillar's base collider; DeactivateCollidersBase undoes
    /// this.
    /// </summary>
    public void ActivateCollidersBase()
    {
        if (collider != null)
        {
            collider.enabled = true;
        }
    }

    public void DeactivateCollidersBase()
    {
        if (collider != null)
        {
            collider.enabled = false;
        }
    }
}
