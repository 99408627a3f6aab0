/*
 * Fills its Text with the localized string for its key each time it is enabled, and again right
 * away when SetKey changes the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public string StringKey;

    public void OnEnable()
    {
        GetComponent<Text>().text = SceneSingleton<LocalizationManager>.Instance.GetString(StringKey);
    }

    public void SetKey(string key)
    {
        StringKey = key;
        OnEnable();
    }
}
