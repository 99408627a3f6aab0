/*
 * Deactivates every listed GameObject while this component is enabled and reactivates them when it
 * is disabled, skipping null entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapObjectsHider : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> HidableObjects;

    private void OnEnable()
    {
        Hide();
    }

    private void OnDisable()
    {
        Show();
    }

    private void Hide()
    {
        foreach (GameObject obj in HidableObjects)
        {
            // Skips empty inspector slots and destroyed objects, so one missing reference doesn't
            // stop the rest.
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }

    private void Show()
    {
        foreach (GameObject obj in HidableObjects)
        {
            if (obj != null)
            {
                // Sets objects active even if they were already inactive before Hide ran.
                obj.SetActive(true);
            }
        }
    }
}
