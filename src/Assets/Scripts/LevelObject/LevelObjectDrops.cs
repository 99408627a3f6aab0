using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectDrops : MonoBehaviour
{
    public int DropsID;

    public event Action OnAllDropsGathered;

    public void SetDrops(List<DropToProduce> drops)
    {
    }

    public void GenerateDrops()
    {
    }
}
