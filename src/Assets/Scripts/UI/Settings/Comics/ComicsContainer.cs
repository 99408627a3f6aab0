/*
 * Plays a list of comics frames one at a time. ShowFrames turns on the child objects and starts a
 * coroutine that shows the first frame. MouseDown stops that coroutine and fades the text, and
 * OnDisappear starts it again for the next frame. When no frames remain, or OnSkip is called,
 * IsShowing becomes false and ComicsEnded is dispatched. For the last comics it also marks the
 * main game complete and switches to the Main scene.
 */
#pragma warning disable 649

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComicsContainer : MonoBehaviour
{
  [SerializeField]
  private Image Image;
  [SerializeField]
  private LocalizedText Text;
  [SerializeField]
  private Animator ImageAnimator;
  [SerializeField]
  private Animator TextAnimator;

  private Coroutine Coroutine;

  private bool _lastComics;

  private List<ComicsFrame> Frames;

  public bool IsShowing;

  public void Awake()
  {
    SetChildrenActive(false);
  }

  public void ShowFrames(List<ComicsFrame> frames, bool lastComics)
  {
    _lastComics = lastComics;
    IsShowing = true;
    SetChildrenActive(true);
    // The caller's list is kept by reference, so the RemoveAt and Clear calls below empty the list
    // that was passed in.
    Frames = frames;
    Coroutine = StartCoroutine(ShowNextFrame());
  }

  /// <summary>
  /// Uses the Frames and Coroutine that ShowFrames sets, so ShowFrames must have run first.
  /// </summary>
  public void OnSkip()
  {
    Frames.Clear();
    StopCoroutine(Coroutine);
    TextAnimator.Play("Disappear");
    IsShowing = false;
    CheckLastComics();

    SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.ComicsEnded, this));
  }

  public void MouseDown()
  {
    StopCoroutine(Coroutine);
    TextAnimator.Play("Disappear");
  }

  private IEnumerator ShowNextFrame()
  {
    if (Frames.Count > 0)
    {
      var frame = Frames[0];
      Frames.RemoveAt(0);
      // Frames that share a sprite keep the image without replaying Appear: for frames A and B
      // both on sprite X, only A plays it.
      if (Image.sprite != frame.Image)
      {
        Image.sprite = frame.Image;
        ImageAnimator.Play("Appear");
      }
      Text.StringKey = frame.Text;
      Text.OnEnable();
      TextAnimator.Play("Appear");
      // This wait is effectively unbounded, so the frame stays on screen until MouseDown stops
      // this coroutine.
      yield return new WaitForSeconds(float.MaxValue);

      // The image fades when the next frame uses a different sprite or when no frames remain.
      if ((Frames.Count > 0 && frame.Image != Frames[0].Image) || Frames.Count == 0)
      {
        ImageAnimator.Play("Disappear");
      }
      if (Frames.Count == 0)
      {
        TextAnimator.Play("FullDisappear");
      }
      else
      {
        TextAnimator.Play("Disappear");
      }
    }
    else
    {
      SetChildrenActive(false);

      IsShowing = false;
      CheckLastComics();

      SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.ComicsEnded, this));
    }
  }

  private void CheckLastComics()
  {
    if(!_lastComics)
    {
      return;
    }

    ProfileManager.GetCurrentProfile().MainGameComplete = true;
    SceneSingleton<SceneSwitcher>.Instance.SwitchTo("Main", false);
  }

  private void SetChildrenActive(bool active)
  {
    foreach (Transform child in transform)
    {
      child.gameObject.SetActive(active);
    }
  }

  private void OnDisappear()
  {
    Coroutine = StartCoroutine(ShowNextFrame());
  }
}
