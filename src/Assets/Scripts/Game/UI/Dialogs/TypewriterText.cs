using System;
using UnityEngine;

public class TypewriterText : MonoBehaviour
{
    private Action OnComplete;

    public void SetDelegate(Action onComplete)
    {
        OnComplete = onComplete;
    }
}
