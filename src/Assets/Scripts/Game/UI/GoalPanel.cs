using System.Collections.Generic;
using UnityEngine;

public class GoalPanel : MonoBehaviour
{
    public void ShowGoals(List<LevelGoal> goals)
    {
    }
}
