/*
 * One goal row: its description text and a mark that is shown once the goal is met. ResetComplete
 * hides the mark again when the row is reused.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalDescription : MonoBehaviour
{
    [SerializeField] private Text DescriptionText;
    [SerializeField] private GameObject CompleteMark;

    public void SetText(string text)
    {
        DescriptionText.text = text;
    }

    public void SetComplete()
    {
        CompleteMark.SetActive(true);
    }

    public void ResetComplete()
    {
        CompleteMark.SetActive(false);
    }
}
