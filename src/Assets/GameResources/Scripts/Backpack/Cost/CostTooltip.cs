/*
 * Tooltip listing item costs. A single instance fills a header and an optional info line, then
 * SetCosts adds one cached resource icon per cost. The next Show returns all of those icons to the
 * prefab cache. While it is visible, Update keeps the general UI tooltip hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class CostTooltip:BaseTooltip {
    [SerializeField]
    private LocalizedText _header;
    [SerializeField]
    private LocalizedText _info;

    [SerializeField]
    protected GameObject ResourceCostPrefab;
    private List<GameObject> AddedObjects;
    [SerializeField]
    protected RectTransform CostContainer;

    private static CostTooltip _Instance;
    public static CostTooltip Instance { get { return _Instance; } }

    public override void Awake() {
        // The first instance becomes the singleton and prepares the icon list and cache; a
        // duplicate removes only its own component.
        if (_Instance == null) {
            _Instance = this;
            AddedObjects = new List<GameObject>();
            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(ResourceCostPrefab, PrefabsCachePriority.Slowly);
        }
        else if (_Instance != this) {
            Destroy(this);
        }
    }

    public void Show(string infoText) {
        // An empty or null key hides the info line's parent panel instead of showing a blank row.
        if (string.IsNullOrEmpty(infoText)){
            _info.transform.parent.gameObject.SetActive(false);
        }
        else {
            _info.transform.parent.gameObject.SetActive(true);
            _info.SetKey(infoText);
        }
        // Clear runs after Show, so costs must be added with SetCosts after this call or they are
        // dropped.
        Show();
        Clear();
    }

    public void SetHeader(string headerText) {
        _header.SetKey(headerText);
    }

    protected virtual void Clear() {
        if (AddedObjects != null) {
            while (AddedObjects.Count > 0) {
                SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(AddedObjects[0]);
                AddedObjects.RemoveAt(0);
            }
        }
    }

    void Update() {
        if (Shown) {
            UI.UITooltip.Instance.Hide();
        }
    }

    public void SetCosts(List<Sprite> sprites,List<int> values,List<bool> available) {
        // The lists are parallel and indexed by sprites, so values and available need as many
        // entries; available [true, false] colours the second icon NotAvailable.
        for (int i = 0; i < sprites.Count; i++) {
            var sprite = sprites[i];
            AddResourceIcon(CostContainer, sprite, available[i] ? TooltipResourceTextColor.Normal : TooltipResourceTextColor.NotAvailable, values[i].ToString());
        }
    }

    private void AddResourceIcon(Transform container, Sprite sprite, TooltipResourceTextColor color, string countText) {

        GameObject costIcon = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(ResourceCostPrefab, null);
        costIcon.transform.SetParent(container, false);
        AddedObjects.Add(costIcon);

        TooltipResourceIcon resourceIcon = costIcon.GetComponentInChildren<TooltipResourceIcon>();
        resourceIcon.SetSprite(sprite);
        resourceIcon.SetTextColor(color);
        resourceIcon.SetText(countText);
    }
}
