using System;
using System.Collections.Generic;
using UnityEngine;

// The drops an object produces: they pop out in a row below it and are counted until all are gathered.
public class LevelObjectDrops : MonoBehaviour
{
    public int DropsID;

    public event Action OnAllDropsGathered;

    private List<DropToProduce> _Drops = new List<DropToProduce>();
    private readonly Dictionary<GameObject, DropToProduce> _DropsOut = new Dictionary<GameObject, DropToProduce>();

    public void SetDrops(List<DropToProduce> drops)
    {
        _Drops = drops;
    }

    public void GenerateDrops()
    {
        for (int i = 0; i < _Drops.Count; i++)
        {
            DropToProduce dropToProduce = _Drops[i];
            GameObject instance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(dropToProduce.DropPrefab, null);
            instance.transform.position = transform.position + new Vector3(i - (_Drops.Count - 1) * 0.5f, -1f, 0);
            // Level.AddDrop keeps a new kind of drop as a resource named after the drop's object.
            instance.name = dropToProduce.Name;
            // A pooled drop was disabled when it was gathered.
            Drop drop = instance.GetComponent<Drop>();
            drop.enabled = true;
            drop.DropCount = dropToProduce.GetDropCount();
            drop.OnDropGathered += DropGathered;
            _DropsOut[instance] = dropToProduce;
            drop.SetIndexInRow(i + 1);
        }
    }

    private void DropGathered(GameObject dropGameObject)
    {
        Drop drop = dropGameObject.GetComponent<Drop>();
        drop.OnDropGathered -= DropGathered;
        DropToProduce dropToProduce = _DropsOut[dropGameObject];
        _DropsOut.Remove(dropGameObject);
        if (dropToProduce.CountType == DropCountType.FiniteAtAll)
        {
            Level.Instance.AddDropGathered(DropsID, dropToProduce.Name, drop.DropCount);
        }
        if (_DropsOut.Count == 0 && OnAllDropsGathered != null)
        {
            OnAllDropsGathered();
        }
    }
}
