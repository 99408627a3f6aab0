/*
 * A single tooltip for UI elements. The instance that wakes last becomes the static Instance. It
 * shows either info alone or a header with info, each looked up by key through the localization
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class UITooltip : BaseTooltip
    {
        [SerializeField]
        private Text Header;
        [SerializeField]
        private Text Info;

        private static UITooltip _Instance;
        public static UITooltip Instance { get { return _Instance; } }

        // The tooltip sits active in the scene so that Awake registers it, and starts hidden.
        public override void Awake()
        {
            // The tooltip is hidden as soon as it registers and stays hidden until it is shown.
            _Instance = this;
            gameObject.SetActive(false);
        }

        public void Show(string text)
        {
            // The one-argument form hides the header so that a header from an earlier call does
            // not stay on screen.
            Header.gameObject.SetActive(false);
            Info.text = SceneSingleton<LocalizationManager>.Instance.GetString(text);
            Show();
        }

        public void Show(string header, string text)
        {
            Header.gameObject.SetActive(true);
            Header.text = SceneSingleton<LocalizationManager>.Instance.GetString(header);
            Info.text = SceneSingleton<LocalizationManager>.Instance.GetString(text);
            Show();
        }
    }
}
