using System.Collections.Generic;
using UnityEngine;

// The level's goals, one row each; rows left over stay hidden.
public class GoalPanel : MonoBehaviour
{
    [SerializeField] private List<GoalDescription> Rows;

    public void ShowGoals(List<LevelGoal> goals)
    {
        for (int i = 0; i < Rows.Count; i++)
        {
            Rows[i].gameObject.SetActive(i < goals.Count);
            if (i < goals.Count)
            {
                Rows[i].ResetComplete();
                goals[i].GoalUI = Rows[i];
            }
        }
    }
}
