/*
 * A UI button that switches staging pages, with fades and a flip animation on its inner image.
 * Whether it may appear depends on GameManagerScript.isStagingSwitch. When that flag is off,
 * lockShow keeps the image hidden and the button non-interactable, and the fade-in methods re-read
 * the flag each time. animationLock ignores further clicks until the 0.3 s flip finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class StagingSwitchButton : MonoBehaviour
{
    private Button button;
    private Image image;

    private bool lockShow;

    private bool animationLock;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
        // A zero-duration fade sets alpha to 0.5 at once.
        image.DOFade(0.5f, 0f);
    }

    void Start() {
        // With no GameManagerScript present, lockShow stays false and the button remains usable.
        if(GameManagerScript.Get() != null) {
            if (!GameManagerScript.Get().isStagingSwitch) {
                lockShow = true;
                image.DOFade(0f, 0f);
                button.interactable = false;
            }
        }
    }

    /// <summary>
    /// With no manager present, lockShow keeps its previous value.
    /// </summary>
    private void CheckLockShow() {
        if(GameManagerScript.Get() != null) {
            if (!GameManagerScript.Get().isStagingSwitch)
                lockShow = true;
            else
                lockShow = false;
        }
    }

    public void FadeOutInstant() {
        // May be called before Awake has filled the references, so it fetches them itself.
        if (image == null)
        {
            image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
            button = GetComponent<Button>();
        }

        if (image != null) {
            // Alpha is set directly as well as through a zero-length fade, so it reads 0
            // immediately.
            Color c = image.color;
            c.a = 0f;
            image.color = c;
            image.DOFade(0f, 0f);
        }
        if (button != null)
            button.interactable = false;
    }

    public void FadeInInstant() {
        CheckLockShow();
        // A locked button is actively forced hidden rather than just left as it is.
        if(lockShow) {
            FadeOutInstant();
            return;
        }
        image.DOFade(0.8f, 0f);
        button.interactable = true;
    }

    public void FadeIn() {
        CheckLockShow();
        if(lockShow)
            return;
        image.DOFade(0.8f, 0.2f);
        // Punches the scale by 0.2 over 0.3 s with vibrato 0 and elasticity 1.
        image.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f, 0, 1f);
        button.interactable = true;
    }

    public void FadeOut() {
        image.DOFade(0f, 0.2f);
        button.interactable = false;
    }

    public void SwitchStaging() {
        if (animationLock) {
            return;
        }
        animationLock = true;
        // Unlike TrySwitchToNextPage, this switches even when the shown page still has pieces on
        // staging.
        StagingContainer.Get().SwitchPage();
        MasterAudio.PlaySound(AudioConfig.CLICK, 0.2f, 0.5f);
        // Rotates 180° about X relative to the current rotation, so successive clicks alternate
        // faces. UnlockButton releases the lock when the rotation completes.
        image.transform.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(180f, 0f, 0f))*image.transform.localRotation, 0.3f).OnComplete(UnlockButton);
    }

    private void UnlockButton() {
        animationLock = false;
    }
}
