using UnityEngine;

public class NewInBackpack : MonoBehaviour
{
  private void Update()
  {
    gameObject.SetActive(ProfileManager.GetCurrentProfile().NewInBackpack);
  }
}
