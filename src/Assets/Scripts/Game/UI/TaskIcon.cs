/*
 * An asset, created from the editor's asset menu, that stores one task's enabled and disabled
 * icons.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TaskIcon", menuName = "TimeManager/Task Icon")]
public class TaskIcon : ScriptableObject
{
    public Sprite EnabledIcon;
    public Sprite DisabledIcon;
}
