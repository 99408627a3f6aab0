/*
 * Every 0.1 seconds, checks the profile's NewInAchievements flag. Once the flag is set, shows the
 * image, clears the flag, saves the profile and stops polling, leaving the image visible.
 */
using System.Collections;
using UnityEngine;

public class NewInAchievements : MonoBehaviour
{
  Coroutine _coroutine;

  [SerializeField]
  private GameObject image;

  private void Awake()
  {
    _coroutine = StartCoroutine(UpdateIcon());

    image.SetActive(false);
  }

  private void OnDestroy()
  {
    StopCoroutine(_coroutine);
  }

  private IEnumerator UpdateIcon()
  {
    WaitForSeconds wait = new WaitForSeconds(.1f);
    while(true)
    {
      yield return wait;
      image.SetActive(ProfileManager.GetCurrentProfile().NewInAchievements);

      if (ProfileManager.GetCurrentProfile().NewInAchievements)
      {
        ProfileManager.GetCurrentProfile().NewInAchievements = false;
        SceneSingleton<ProfileManager>.Instance.Save();
        yield break;
      }
    }
  }
}
