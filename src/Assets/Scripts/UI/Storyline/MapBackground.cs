/*
 * Pans a sprite background so that a normalized position from 0 to 1 sweeps across the part of the
 * sprite that is larger than the viewport.
 */
#pragma warning disable 0649

using UnityEngine;

public class MapBackground : MonoBehaviour
{
  [SerializeField]
  private RectTransform _scrollRect;

  [SerializeField]
  private float _size;

  private float _spriteWidth;

  private float _spriteHeight;

  void Awake()
  {
    SpriteRenderer _renderer = GetComponent<SpriteRenderer>();
    _spriteWidth = _renderer.sprite.rect.width * _size / 100;
    _spriteHeight = _renderer.sprite.rect.height * _size / 100;
  }

  public void SetPosition(Vector2 position)
  {
    float currentWidth = _scrollRect.rect.width;
    float currentHeight = _scrollRect.rect.height;

    // With excess = sprite size - viewport/100, offset = excess/2 - p*excess; an excess of 10
    // gives 5, 0 and -5 at p 0, 0.5 and 1.
    transform.position = new Vector3((_spriteWidth - currentWidth / 100f) / 2f - position.x * (_spriteWidth - currentWidth / 100f),
       (_spriteHeight - currentHeight / 100f) / 2f - position.y * (_spriteHeight - currentHeight / 100f),
       0f);
  }
}
