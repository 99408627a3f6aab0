/*
 * Plays ClickSound through the shared audio manager each time the pointer is released over this
 * object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SoundSlider : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    private AudioClip ClickSound;

    public void OnPointerUp(PointerEventData eventData)
    {
        SceneSingleton<AudioManager>.Instance.PlaySound(ClickSound, 1.0f, -1.0f, -1.0f);
    }
}
