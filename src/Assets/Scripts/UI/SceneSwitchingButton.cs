/*
 * Button handler that asks the scene switcher to switch to the serialized scene.
 */
using UnityEngine;

public class SceneSwitchingButton : MonoBehaviour
{
    [SerializeField]
    protected SceneField NextScene;
    [SerializeField]
    protected bool IsSpecialScene;

    public virtual void OnClick()
    {
        SceneSingleton<SceneSwitcher>.Instance.SwitchTo(NextScene);
    }
}
