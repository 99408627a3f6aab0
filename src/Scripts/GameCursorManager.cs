/*
 * Sets the hardware cursor to the last texture given to ShowCursor, or to the default when none
 * was given or null was passed.
 */
using UnityEngine;

public class GameCursorManager : SceneSingleton<GameCursorManager>
{
    [SerializeField]
    private Texture2D DefaultCursor;

    private Texture2D _currentCursor;

    protected override void Init()
    {
        RefreshCursor();
    }

    public void ShowCursor(Texture2D cursor)
    {
        _currentCursor = cursor;
        RefreshCursor();
    }

    public void RefreshCursor()
    {
        // The hotspot is Vector2.zero, the texture's top-left corner.
        Cursor.SetCursor(_currentCursor != null ? _currentCursor : DefaultCursor, Vector2.zero, CursorMode.Auto);
    }
}
