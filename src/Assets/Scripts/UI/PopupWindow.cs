/*
 * A window shown by activating its object. Closing it deactivates the object, then passes the
 * window to any OnWindowClosed listeners.
 */
using System;
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
    public event Action<PopupWindow> OnWindowClosed;

    public virtual void Awake()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
        if (OnWindowClosed != null)
        {
            OnWindowClosed(this);
        }
    }
}
