/*
 * Data asset for one achievement: name and description keys, complete and incomplete icons, and a
 * hide-until-earned flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="TimeManager/Achievement", fileName ="Achievement")]
public class Achievement : ScriptableObject {
    /// <summary>
    /// Shadows the object name only in this class: callers' .name is the asset name, while Name
    /// returns this field.
    /// </summary>
    [SerializeField]
    private string name;
    [SerializeField]
    private string description;
    [SerializeField]
    private Sprite activeIcon;
    [SerializeField]
    private Sprite inactiveIcon;
    [SerializeField]
    private bool _showOnlyIfGet;

    public string Name => name;
    public string Description => description;
    public Sprite ActiveIcon => activeIcon;
    public Sprite InactiveIcon => inactiveIcon;
    public bool ShowOnlyIfGet=>_showOnlyIfGet;
}
