/*
 * Describes one kind of drop that a level object yields, and works out how many units it yields.
 * GetDropCount starts from the serialized DropCount. If CountType says so, it treats that count as
 * a percent of the level's production of the resource named after the prefab. For the seven main
 * resources, it then applies each active count-increasing bonus in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
[Serializable]
public class DropToProduce
{
    public GameObject DropPrefab;
    public string Name { get { return DropPrefab.name; } }
    public DropCountType CountType;
    [SerializeField]
    private int DropCount;
    private static readonly string[] _mainResources = {"CoconutOil", "Food", "Gold", "Mana", "Metal", "Stone", "Wood"};

    public int TotalCount;
    public bool ShowRemains;
    private HashSet<DropsIncreaseCountBonus> _dropsIncreaseCountBonuses;
    private LevelObject Owner;


    public void SetOwner(LevelObject owner)
    {
        Owner = owner;
    }

    public int GetDropCount()
    {
        int count = DropCount;
        if (CountType == DropCountType.PercentOfProduction)
        {
            // Integer math: a production of 250 with DropCount 10 gives 2500/100 = 25, and the
            // division truncates.
            count = Level.Instance.GetResourceProductionCount(Name)*DropCount/100;
        }
        if (_mainResources.Contains(DropPrefab.name))
        {
            if (_dropsIncreaseCountBonuses == null)
            {
                _dropsIncreaseCountBonuses = new HashSet<DropsIncreaseCountBonus>();
            }
            // Owner, set through SetOwner, is passed here; the set is created once and reused on
            // later calls.
            Level.Instance.GetActiveBonuses(Owner, ref _dropsIncreaseCountBonuses);
            foreach (DropsIncreaseCountBonus bonus in _dropsIncreaseCountBonuses)
            {
                // Bonuses compound, and the +0.3 pushes rounding upward: 10 * 1.25 + 0.3 = 12.8,
                // which rounds to 13.
                count = Mathf.RoundToInt(count*bonus.GetModifier() + 0.3f);
            }
        }
        return count;
    }

}
