/*
 * Makes the attached Button non-interactable after a click, until Unlock is called to re-enable
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisableAfterClick : MonoBehaviour
{
    private void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(() => { button.interactable = false; });
    }

    public void Unlock()
    {
        Button button = GetComponent<Button>();
        button.interactable = true;
    }
}
