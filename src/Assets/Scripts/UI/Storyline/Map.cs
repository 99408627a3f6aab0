/*
 * Displays the storyline map, marking the selected level with a flag, scrolling the view to it and
 * showing that level's hero sprite. On enable it restores the selection from StorylineManager,
 * preferring a level that was just unlocked. Level buttons call SelectLevel: tapping a new button
 * animates the flag to it, and tapping the selected one starts the level.
 */
#pragma warning disable 0649

using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
  [SerializeField]
  private RectTransform Flag;
  [SerializeField]
  private SpriteRenderer HeroIcon;
  [SerializeField]
  private ScrollRect Scroll;

  [SerializeField]
  AudioData _waterAmbient;


  private LevelButton SelectedLevel;

  public MapDialogManager DialogsManager;

  private static Map _Instance;

  public static Map Instance
  {
    get { return _Instance; }
  }

  /// <summary>
  /// The newest Map wins, and an older instance is destroyed.
  /// </summary>
  public void Awake()
  {
    if(_Instance != this)
    {
      Destroy(_Instance);
    }

    _Instance = this;
  }

  public void OnDestroy()
  {
    // Keeps a replaced older Map from clearing its successor's reference.
    if(_Instance == this)
    {
      _Instance = null;
    }
  }

  public void OnPlay()
  {
    if(DialogsManager != null)
    {
      // Starting is ignored while the dialog manager is waiting to show a dialog.
      if(DialogsManager.waitAppear)
      {
        return;
      }
    }

    // The choice is saved to the profile before the scene switch.
    SceneSingleton<StorylineManager>.Instance.SelectLevel(SelectedLevel.GetStorylineLevel());
    SceneSingleton<SceneSwitcher>.Instance.SwitchTo(SelectedLevel.GetStorylineLevel().LevelScene, true);
  }

  public void OnEnable()
  {
    SceneSingleton<AudioManager>.Instance.PlaySound(_waterAmbient);

    // A level unlocked by the last completion is selected once and then cleared.
    if (SceneSingleton<StorylineManager>.Instance.NewUnlockedLevel != null)
    {
      SceneSingleton<StorylineManager>.Instance.SelectLevel(SceneSingleton<StorylineManager>.Instance.NewUnlockedLevel);
      SceneSingleton<StorylineManager>.Instance.NewUnlockedLevel = null;
    }

    var levelButtons = new System.Collections.Generic.List<LevelButton>(GetComponentsInChildren<LevelButton>());
    var buttonFound = false;
    for (var i = 0; i < levelButtons.Count; i++)
    {
      if (levelButtons[i].GetStorylineLevel() == SceneSingleton<StorylineManager>.Instance.GetCurrentLevel())
      {
        SelectLevel(levelButtons[i], false);
        buttonFound = true;
        break;
      }
    }

    // If no button matches, the last button is chosen when its LevelId is at or below the current
    // one, otherwise the first; e.g. a last LevelId of 60 with a current one of 72 picks the last.
    if (!buttonFound)
    {
      // Bonus level
      if(levelButtons[levelButtons.Count - 1].GetStorylineLevel().LevelId <= SceneSingleton<StorylineManager>.Instance.GetCurrentLevel().LevelId)
      {
        SelectLevel(levelButtons[levelButtons.Count - 1], false);
      }
      else
      {
        SelectLevel(levelButtons[0], false);
      }
    }
  }

  public void SelectLevel(LevelButton levelButton)
  {
    // The first tap selects a button; a second tap on the same button plays it.
    if(SelectedLevel != levelButton)
    {
      SelectLevel(levelButton, true);
    }
    else
    {
      OnPlay();
    }
  }

  public void SelectLevel(LevelButton levelButton, bool animated)
  {
    if (!animated)
    {
      Flag.position = levelButton.transform.position;
      // Centres the view on the button: (x + contentWidth/2 - viewWidth/2) / (contentWidth -
      // viewWidth), clamped to 0..1. For example, content 3000, view 1000 and x 0 give 0.5.
      Scroll.horizontalNormalizedPosition = Mathf.Clamp((levelButton.transform.GetComponent<RectTransform>().anchoredPosition.x + Scroll.content.rect.width / 2 - (transform as RectTransform).rect.width / 2)
        / (Scroll.content.rect.width - (transform as RectTransform).rect.width), 0, 1);
      Scroll.verticalNormalizedPosition = Mathf.Clamp((levelButton.transform.GetComponent<RectTransform>().anchoredPosition.y + Scroll.content.rect.height/2 - (transform as RectTransform).rect.height / 2)
        / (Scroll.content.rect.height - (transform as RectTransform).rect.height), 0, 1);
    }
    else
    {
      Vector2 currentFlagPosition = new Vector2(Flag.anchoredPosition.x, Flag.anchoredPosition.y);
      Vector2 newFlagPosition = new Vector2((levelButton.transform as RectTransform).anchoredPosition.x, (levelButton.transform as RectTransform).anchoredPosition.y);

      Animation anim = Flag.GetComponent<Animation>();
      // A 0.5 second clip built at runtime slides the flag's anchored position to the button. It
      // must be legacy because the Animation component plays only legacy clips.
      AnimationClip clip = new AnimationClip();
      clip.legacy = true;

      Keyframe[] kfX = new Keyframe[2];
      kfX[0] = new Keyframe(0, currentFlagPosition.x);
      kfX[1] = new Keyframe(.5f, newFlagPosition.x);
      clip.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.x", new AnimationCurve(kfX));

      Keyframe[] kfY = new Keyframe[2];
      kfY[0] = new Keyframe(0, currentFlagPosition.y);
      kfY[1] = new Keyframe(.5f, newFlagPosition.y);
      clip.SetCurve(string.Empty, typeof(RectTransform), "m_AnchoredPosition.y", new AnimationCurve(kfY));

      anim.AddClip(clip, clip.name);
      anim.Play(clip.name);

      // Only a tap stores the level as current, and tapping a bonus level also dispatches
      // LevelButtonClicked.
      SceneSingleton<StorylineManager>.Instance.SelectLevel(levelButton.GetStorylineLevel());
      if(SceneSingleton<StorylineManager>.Instance.GetCurrentLevel().BonusLevel)
      {
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelButtonClicked, null));
      }
    }
    

    SelectedLevel = levelButton;
    HeroIcon.sprite = SelectedLevel.GetHeroSprite();
  }
}
