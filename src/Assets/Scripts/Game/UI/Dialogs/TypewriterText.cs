using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints the dialog's text letter by letter each time it is shown, then calls the delegate (the speaker stops talking).
/// </summary>
public class TypewriterText : MonoBehaviour
{
    [SerializeField]
    private float CharactersPerSecond = 30f;

    private Action OnComplete;

    private Text _text;

    private string _fullText;

    public void SetDelegate(Action onComplete)
    {
        OnComplete = onComplete;
    }

    private void OnEnable()
    {
        _text = GetComponent<Text>();
        _fullText = _text.text;
        StartCoroutine(Type());
    }

    private void OnDisable()
    {
        _text.text = _fullText;
    }

    private IEnumerator Type()
    {
        // The text is set in this frame (LocalizedText.OnEnable may run after this one).
        yield return null;
        _fullText = _text.text;
        var wait = new WaitForSeconds(1f / CharactersPerSecond);
        for (int i = 0; i <= _fullText.Length; i++)
        {
            _text.text = _fullText.Substring(0, i);
            yield return wait;
        }
        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
