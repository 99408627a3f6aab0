/*
 * Serializable data for one comics frame: a sprite, a text key that ComicsContainer assigns to
 * LocalizedText.StringKey, and a duration.
 */
#pragma warning disable 649

using UnityEngine;

[System.Serializable]
public class ComicsFrame
{
  [SerializeField]
  private Sprite _Image;
  [SerializeField, HideInInspector]
  private string _Text;
  [SerializeField]
  private float _Duration;

  public Sprite Image
  {
    get { return _Image; }
  }

  public string Text
  {
    get { return _Text; }
  }

  public float Duration
  {
    get { return _Duration; }
  }
}
