/*
 * Shows a tooltip near the mouse, placed 0.5 world units above the pointer unless StaticPosition
 * is set, and keeps it inside its parent rect. Show clears Shown and sets it again only at the end
 * of the frame, so a Hide in the same frame as Show is ignored. With FollowMouse, a coroutine
 * started at that point repositions the tooltip every frame until Hide stops it.
 */
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BaseTooltip : MonoBehaviour
{
    [SerializeField] protected bool FollowMouse;
    [SerializeField] protected bool StaticPosition;

    public bool Shown = false;
    Coroutine UpdatePositionCoroutine;

    public virtual void Awake() {}

    public virtual void Show()
    {
        gameObject.SetActive(true);
        UpdatePosition();
        Shown = false;
        StartCoroutine(MarkAsShown());
    }

    public virtual void Hide()
    {
        if (Shown)
        {
            if (FollowMouse && UpdatePositionCoroutine != null)
            {
                StopCoroutine(UpdatePositionCoroutine);
            }
            gameObject.SetActive(false);
        }
    }

    IEnumerator PerformUpdatePosition()
    {
        while (true)
        {
            UpdatePosition();
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator MarkAsShown()
    {
        yield return new WaitForEndOfFrame();
        Shown = true;
        if (FollowMouse)
        {
            UpdatePositionCoroutine = StartCoroutine(PerformUpdatePosition());
        }
        CheckBounds();
    }

    void UpdatePosition()
    {
        if (StaticPosition)
        {
            return;
        }

        var mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePosition.z = 0;
        var currentPosition = mousePosition + new Vector3(0, 0.5f, 0);
        // Moves only when the target is more than 0.1 units away, which ignores tiny pointer
        // jitter.
        if (Vector3.Distance(currentPosition, transform.position) > 0.1f)
        {
            transform.position = mousePosition + new Vector3(0, 0.5f, 0);
        }
        CheckBounds();
    }

    protected virtual void CheckBounds()
    {
        // The object named InnerTooltip is never clamped.
        if (name == "InnerTooltip")
            return;

        var _root = transform as RectTransform;
        var parentRect = transform.parent.transform as RectTransform;
        var pos = _root.localPosition;
        var minPosition = parentRect.rect.min - _root.rect.min;
        var maxPosition = parentRect.rect.max - _root.rect.max;

        // The clamp keeps the rect at least 100 units inside each edge of the parent rect.
        pos.x = Mathf.Clamp(_root.localPosition.x, minPosition.x + 100, maxPosition.x - 100);
        pos.y = Mathf.Clamp(_root.localPosition.y, minPosition.y + 100, maxPosition.y - 100);
        _root.localPosition = pos;
    }
}
