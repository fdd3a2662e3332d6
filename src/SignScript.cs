/*
 * Drives the look of one pair sign. Each pair type picks a connected and a disconnected emission
 * color, and SetConnected tweens the child meshes' emission, a selection sprite's alpha and an
 * optional beam between the two states. SetPairType needs the renderers that Awake gathers,
 * because it calls SetConnected straight away. On connect the beam grows and then hands off to
 * LoopBeam. LoopBeam starts a new random rescale from each tween's OnComplete until KillLoop or a
 * disconnect breaks the chain, and loopTween holds the current link.
 */
using UnityEngine;
using DG.Tweening;

public class SignScript : MonoBehaviour
{
    private MeshRenderer[] meshRenderers;
    private EPairType pairType;

    private Color colorConnected;
    private Color colorDisconnected;

    private SpriteRenderer selectedSprite;

    private BeamHolder beamHolder;
    private SpriteRenderer[] beamSprites;

    private Tween loopTween;

    public void SetPairType(EPairType pairTypeIn)
    {
        pairType = pairTypeIn;
        // Colors are assigned before SetConnected(false) so the disconnected color used there
        // already matches the new type.
        AssignColors();
        SetConnected(false);
    }

    private void AssignColors()
    {
        // A pair type with no case here leaves both colors as they were.
        switch(pairType)
        {
            case EPairType.CUBE:
                colorConnected = ColorHelper.hexToColor( "A7FFF8");
                colorDisconnected = ColorHelper.hexToColor( "334442");
            break;
            case EPairType.SPHERE:
                colorConnected = ColorHelper.hexToColor( "FFF787");
                colorDisconnected = ColorHelper.hexToColor( "DA670E");
            break;
            case EPairType.PLUS:
                colorConnected = ColorHelper.hexToColor( "68587A");
                colorDisconnected = ColorHelper.hexToColor( "334442");
            break;
            case EPairType.TRIANGLE:
                colorConnected = ColorHelper.hexToColor( "FF94EA");
                colorDisconnected = ColorHelper.hexToColor( "BC68C5");
            break;
        }
    }

    void Awake()
    {
        meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // Needs a child carrying SelectedPairSpriteScript; without one GetComponentInChildren
        // returns null and the chained GetComponent throws a NullReferenceException.
        selectedSprite = GetComponentInChildren<SelectedPairSpriteScript>().GetComponent<SpriteRenderer>();
        beamHolder = GetComponentInChildren<BeamHolder>();

        // The beam is optional, so beamSprites stays null when it is absent and every beam step
        // below sits behind the same null check.
        if(beamHolder != null)
            beamSprites = beamHolder.GetComponentsInChildren<SpriteRenderer>();
    }


    public void KillLoop() {
        if (loopTween != null) {
            // Killed without completion, so OnComplete (LoopBeam) does not restart the loop.
            loopTween.Kill();
            loopTween = null;
        }
    }

    private void LoopBeam() {
        // Each link picks a random target scale (x 0.2–0.8, y 0.7–1.4, z 0.7–1.6) and a duration
        // of 1–3 s with linear easing, then starts the next link from OnComplete. This keeps the
        // beam wobbling, with only the newest tween kept in loopTween.
        loopTween = beamHolder.transform.DOScale(new Vector3(Random.Range(0.2f, 0.8f), Random.Range(0.7f,1.4f), Random.Range(0.7f, 1.6f)), Random.Range(1f, 3f)).SetEase(Ease.Linear).OnComplete(LoopBeam);
    }

    public void SetConnected(bool state)
    {
        if(state)
        {
            for(int i=0; i<meshRenderers.Length; i++)
            {
                // Killing the running material tween first stops two color tweens from fighting
                // over _EmissionColor when the state flips quickly.
                meshRenderers[i].material.DOKill();
                meshRenderers[i].material.DOColor(colorConnected,  "_EmissionColor", 0.1f);
            }
            
            selectedSprite.DOKill();
            selectedSprite.DOFade(0.9f, 0.3f);
            if(beamHolder != null)
            {
                // One shared random delay of 0.2–0.4 s, so the beam's growth and all its sprite
                // fades start together.
                float delay = Random.Range(0.2f, 0.4f);
                // Stops any shrink or loop link still running on the transform before the grow
                // begins.
                beamHolder.transform.DOKill();
                // Grows to (1, 0.5, 1) over 0.6 s with an OutBack overshoot, and only then enters
                // the random loop.
                beamHolder.transform.DOScale(new Vector3(1f, 0.5f, 1f), 0.6f).SetDelay(delay).SetEase(Ease.OutBack).OnComplete(LoopBeam);
                for(int i=0; i<beamSprites.Length; i++)
                {
                    beamSprites[i].DOFade(0.5f, 0.3f).SetDelay(delay);
                }
            }
            
        }
        else
        {
            for(int i=0; i<meshRenderers.Length; i++)
            {
                meshRenderers[i].material.DOKill();
                meshRenderers[i].material.DOColor(colorDisconnected,  "_EmissionColor", 0.1f);
            }
            
            selectedSprite.DOKill();
            selectedSprite.DOFade(0f, 0.3f);

            if(beamHolder != null)
            {
                beamHolder.transform.DOKill();
                // Kill(false) ends the loop link without firing its OnComplete, so LoopBeam is not
                // entered again. The field keeps the killed tween.
                if (loopTween != null)
                    loopTween.Kill(false);
                // Shrinks to zero over 0.3 s with InBack, while the beam sprites fade out with no
                // delay.
                beamHolder.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);
                for(int i=0; i<beamSprites.Length; i++)
                {
                    beamSprites[i].DOFade(0f, 0.3f);
                }
            }
        }
    }
}
