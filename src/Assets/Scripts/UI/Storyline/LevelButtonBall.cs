/*
 * Holds the four sprites for one button look. SetActualBall puts the normal sprite on the Image
 * and passes the highlight, pressed and disabled sprites as a SpriteState.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "LevelButtonBall", menuName = "TimeManager/Level Button Ball")]
public class LevelButtonBall : ScriptableObject
{
  [SerializeField]
  private Sprite _Normal;
  [SerializeField]
  private Sprite _Highlight;
  [SerializeField]
  private Sprite _Pressed;
  [SerializeField]
  private Sprite _Disabled;

  public Sprite GetNormalSprite()
  {
    return _Normal;
  }

  public SpriteState GetSpriteState()
  {
    return new SpriteState()
    {
      disabledSprite = _Disabled,
      highlightedSprite = _Highlight,
      pressedSprite = _Pressed,
    };
  }
}
