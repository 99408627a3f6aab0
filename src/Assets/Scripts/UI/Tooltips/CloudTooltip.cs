/*
 * Cloud tooltip bound to one level object, which can also pop up as a timed signal with a sound.
 * ShowSignal calls Show first and only then sets isSignal, because Show clears that flag and stops
 * any pending hide. While the flag is set, Hide does nothing, so a signal stays up for five
 * seconds unless a regular Show takes over. Hide clears CurrentLevelObject, which frees the cloud
 * for reuse.
 */
using System.Collections;
using UnityEngine;

public class CloudTooltip : TooltipLevelObject
{
    [SerializeField] Animator CloudAnimator;
    [SerializeField] private AudioData signalSound;
    private bool isSignal;
    private Coroutine hideCoroutine;
    public LevelObject CurrentLevelObject;

    public void ShowSignal()
    {
        Show();
        // The sound is skipped when no AudioManager is present.
        if (SceneSingleton<AudioManager>.Instance != null)
        {
            SceneSingleton<AudioManager>.Instance.PlaySound(signalSound);
        }
        isSignal = true;
        hideCoroutine = StartCoroutine(HideCoroutine());
    }

    public override void Show()
    {
        base.Show();
        isSignal = false;
        if (hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }
        CloudAnimator.Play(1809480452, 0);
    }

    public override void Hide()
    {
        if (!isSignal)
        {
            CurrentLevelObject = null;
            base.Hide();
        }
    }

    protected override void CheckBounds()
    {
        var _root = transform as RectTransform;
        var parentRect = transform.parent.transform as RectTransform;
        var pos = _root.localPosition;
        RectTransform cloud = null;
        // Finds the MainCloud child inside the first child whose name contains Container. The root
        // stays put, and only that child is shifted so it stays within the parent rect.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.Contains("Container"))
            {
                for (int y = 0; y < transform.GetChild(i).childCount; y++)
                {
                    if (transform.GetChild(i).GetChild(y).name.Contains("MainCloud"))
                    {
                        cloud = transform.GetChild(i).GetChild(y) as RectTransform;
                        break;
                    }
                }
                break;
            }
        }
        var minPosition = parentRect.rect.min - cloud.rect.min;
        var maxPosition = parentRect.rect.max - cloud.rect.max;

        pos.x = Mathf.Clamp(_root.localPosition.x, minPosition.x, maxPosition.x);
        pos.y = Mathf.Clamp(_root.localPosition.y, minPosition.y, maxPosition.y);
        cloud.localPosition = pos - _root.localPosition;
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(5f);
        isSignal = false;
        Hide();
    }
}
