/*
 * Popup whose Exit action quits the application.
 */
using UnityEngine;

public class ExitGameWindow : PopupWindow
{
    public void Exit()
    {
        Application.Quit();
    }
}
