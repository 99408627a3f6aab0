/*
 * A scene button that opens bonus levels only when the storyline's highest available level number
 * is above 45.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusLevelsButton : SceneSwitchingButton
{
    public PopupWindow UnavailableWindow;
	
    public override void OnClick()
    {
        // At 45 or below, it shows the unavailable popup instead of switching scenes.
        if(SceneSingleton<StorylineManager>.Instance.GetMaxAvailableLevelNumber()<=45)
            UnavailableWindow.Show();
        else
            SceneSingleton<SceneSwitcher>.Instance.SwitchTo(IsSpecialScene ? NextScene : SceneSingleton<SceneSwitcher>.Instance.LastSceneName, false);
    }
}
