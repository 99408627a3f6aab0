/*
 * Shrinks a vertical progress bar as level time runs toward the gold time limit. Once fewer than
 * 10 s remain, a coin starts blinking with a warning sound. When the bar reaches zero height, an
 * end sound plays and the coin fades out. Update drives all of this. The Blink handle is kept so
 * it can be stopped, and _timeEnd makes that ending step run once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TimePanel : MonoBehaviour
{
    [SerializeField]
    private RectTransform ProgressBar;

    [SerializeField]
    private AudioData TimeIsUpEnd;
    [SerializeField]
    private AudioData TimeIsupStart;

    [SerializeField]
    private Image Coin;

    private float BaseProgressHeight;
    private Coroutine TimeIsUpCoroutine;
    private bool _timeEnd = false;

    public void Awake()
    {
        // The full height is captured once and serves as the reference for every later resize.
        BaseProgressHeight = ProgressBar.rect.height;
    }

    public void Update()
    {
        if (Level.Instance == null)
            return;
        if (ProgressBar.rect.height > 0)
        {
            // Height = base × (1 − elapsed / limit). For example, a base of 200 with 45 of 60 s
            // gone gives 50.
            ProgressBar.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, BaseProgressHeight - BaseProgressHeight * (Level.Instance.CurrentLevelTime / Level.Instance.LevelTimeForGold));

            // Starts at most once, when fewer than 10 s remain. A stored handle blocks any
            // restart.
            if (TimeIsUpCoroutine == null && Level.Instance != null && Level.Instance.LevelTimeForGold - Level.Instance.CurrentLevelTime < 10.0f)
                TimeIsUpCoroutine = StartCoroutine(Blink());
        }
        else if(!_timeEnd)
        {
            // Setting _timeEnd first keeps this branch from running again on later frames.
            _timeEnd = true;
            StopCoroutine(TimeIsUpCoroutine);
            if (SceneSingleton<AudioManager>.Instance != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(TimeIsUpEnd);
            StartCoroutine(Hide());
        }
    }

    private IEnumerator Blink()
    {
        var wait = new WaitForSeconds(0.02f);
        var wait1 = new WaitForSeconds(0.3f);
        while (true)
        {
            // Blinking ends on its own once the level is complete.
            if (Level.Instance.IsComplete())
                yield break;
            if (SceneSingleton<AudioManager>.Instance != null)
                SceneSingleton<AudioManager>.Instance.PlaySound(TimeIsupStart);

            // Each cycle lowers alpha by 0.1 five times, then raises it five times, 0.02 s apart.
            // Alpha ends where it started before the 0.3 s pause.
            for (int i = 0; i < 5; i++)
            {
                Coin.color = new Color(Coin.color.r, Coin.color.g, Coin.color.b, Coin.color.a - 0.1f);
                yield return wait;
            }
            for (int i = 0; i < 5; i++)
            {
                Coin.color = new Color(Coin.color.r, Coin.color.g, Coin.color.b, Coin.color.a + 0.1f);
                yield return wait;
            }

            yield return wait1;
        }
    }

    private IEnumerator Hide()
    {
        var wait = new WaitForSeconds(0.5f);
        // Twenty steps of 0.05 alpha, 0.5 s apart, take a fully opaque coin to transparent over
        // about 10 s.
        for (int i = 0; i < 20; i++)
        {
            Coin.color = new Color(Coin.color.r, Coin.color.g, Coin.color.b, Coin.color.a - 0.05f);
            yield return wait;
        }
    }
}
