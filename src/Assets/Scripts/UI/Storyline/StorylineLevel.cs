/*
 * Asset for one storyline level: its id, scene, name, bonus flag and hero type. LevelButton uses
 * BonusLevel to decide visibility and passes LevelName to the tooltip.
 */
#pragma warning disable 0649

using UnityEngine;

[CreateAssetMenu(menuName = "TimeManager/Storyline/Level", fileName = "Level")]
public class StorylineLevel : ScriptableObject
{
  [SerializeField]
  private int id;
  [SerializeField]
  private SceneField _LevelScene;
  [SerializeField, HideInInspector]
  private string _LevelName;
  [SerializeField]
  private bool _BonusLevel;

  public HeroType Herotype;

  public int LevelId
  {
    get { return id; }
  }

  public SceneField LevelScene
  {
    get { return _LevelScene; }
  }

  public string LevelName
  {
    get { return _LevelName; }
  }

  public bool BonusLevel
  {
    get { return _BonusLevel; }
  }
}
