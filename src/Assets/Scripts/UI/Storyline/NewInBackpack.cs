/*
 * Shows the image each frame while the current profile flags new backpack items.
 */
using UnityEngine;

public class NewInBackpack : MonoBehaviour
{
  [SerializeField]
  private GameObject image;

  private void Update()
  {
    image.SetActive(ProfileManager.GetCurrentProfile().NewInBackpack);
  }
}
