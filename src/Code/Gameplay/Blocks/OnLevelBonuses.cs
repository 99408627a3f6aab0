/*
 * Registers itself with the current Level while enabled and toggles each listed bonus along with
 * it. Enabling calls EnableBonus on every non-null entry; disabling unregisters and calls
 * DisableBonus on each of them. When no Level instance exists, registration is skipped but the
 * bonuses still toggle.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnLevelBonuses : MonoBehaviour
{
    [SerializeField] private List<LevelBonus> Bonuses;

    public void OnEnable()
    {
        if(Level.Instance != null)
        {
            Level.Instance.AddOnLevelBonus(this);
        }

        foreach (LevelBonus levelBonus in Bonuses)
        {
            if(levelBonus != null)
            {
                levelBonus.EnableBonus();
            }
        }
    }

    public void OnDisable()
    {
        if (Level.Instance != null)
        {
            Level.Instance.RemoveOnLevelBonus(this);
        }

        foreach (LevelBonus levelBonus in Bonuses)
        {
            if (levelBonus != null)
            {
                levelBonus.DisableBonus();
            }
        }
    }
}
