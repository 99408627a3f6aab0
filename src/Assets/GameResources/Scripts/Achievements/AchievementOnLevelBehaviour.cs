/*
 * Adds nothing to AchievementBehaviour; it behaves identically under a separate component type.
 */
using UnityEngine;

public class AchievementOnLevelBehaviour : AchievementBehaviour {
}
