/*
 * A storyline map button that reads its level's result each time it is enabled. It makes the
 * button interactable only for unlocked levels and hides a bonus level until a later level is
 * reached. It picks the gold, finished or new ball look. It fires LevelComplete or LevelUnlocked
 * once, guarded by processed flags that are saved right away, and shows a tooltip on hover.
 */
#pragma warning disable 0649

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  [SerializeField]
  private StorylineLevel _StorylineLevel;
  [SerializeField]
  private Sprite Hero;
  [SerializeField]
  private LevelButtonBall NewLevelBall;
  [SerializeField]
  private LevelButtonBall FinishedLevelBall;
  [SerializeField]
  private LevelButtonBall GoldLevelBall;
  [SerializeField]
  private Button _BallButton;

  public Button BallButton { get { return _BallButton; } }

  private LevelButtonBall ActualBall;

  public HeroType HeroType;

  public virtual void OnEnable()
  {
    var levelResult = SceneSingleton<StorylineManager>.Instance.GetLevelResult(_StorylineLevel);
    _BallButton.interactable = levelResult.Unlocked;

    if (_StorylineLevel.BonusLevel)
    {
      // A bonus level stays visible only while StorylineManager reports a max level higher than
      // this one.
      gameObject.SetActive(SceneSingleton<StorylineManager>.Instance.IsMaxLevelHigherThan(_StorylineLevel));
    }

    // Any positive score counts as finished, and GoldTime then chooses the gold ball over the
    // plain finished one.
    if (levelResult.Scores > 0)
    {
      if (levelResult.GoldTime)
      {
        SetActualBall(GoldLevelBall);
      }
      else
      {
        SetActualBall(FinishedLevelBall);
      }

      if(!levelResult.CompleteProcessed)
      {
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelComplete, _StorylineLevel));
        // The flag is set and the profile saved right after the dispatch, so the next enable skips
        // this event.
        levelResult.CompleteProcessed = true;
        SceneSingleton<ProfileManager>.Instance.Save();
      }
    }
    else
    {
      SetActualBall(NewLevelBall);

      // A level that is still locked fires nothing, and its unlock event waits until it becomes
      // unlocked.
      if (levelResult.Unlocked && !levelResult.UnlockProcessed)
      {
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelUnlocked, _StorylineLevel));
        levelResult.UnlockProcessed = true;
        SceneSingleton<ProfileManager>.Instance.Save();
      }
    }
  }
  
  public StorylineLevel GetStorylineLevel()
  {
    return _StorylineLevel;
  }

  public Sprite GetHeroSprite()
  {
    return Hero;
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    // The current selection is saved first and restored afterwards, so hovering never changes
    // which level is selected.
    StorylineLevel currentLevel = SceneSingleton<StorylineManager>.Instance.GetCurrentLevel();

    SceneSingleton<StorylineManager>.Instance.SelectLevel(_StorylineLevel);
    UI.UITooltip.Instance.Show(_StorylineLevel.BonusLevel ? "lvl_bonus_tooltip" : "lvl_tooltip", _StorylineLevel.LevelName);
    SceneSingleton<StorylineManager>.Instance.SelectLevel(currentLevel);
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    UI.UITooltip.Instance.Hide();
  }

  private void SetActualBall(LevelButtonBall levelButtonBall)
  {
    ActualBall = levelButtonBall;

    (_BallButton.targetGraphic as Image).sprite = ActualBall.GetNormalSprite();
    (_BallButton.targetGraphic as Image).SetNativeSize();
    _BallButton.spriteState = ActualBall.GetSpriteState();
  }
}
