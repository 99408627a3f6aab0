/// <summary>
/// Names of game events, numbered from 0 upward in declaration order, so PathblockerRemoved is 0
/// and DamagingStateChange is 33. Inserting or reordering members shifts the values of later ones,
/// including any stored through serialization.
/// </summary>
[System.Serializable]
public enum GameEventType
{
	PathblockerRemoved,

	ResourceGathered,

	ResourceValueChanged,

	LevelTaskStarted,

	SortablePartEnable,

	SortablePartDisable,

	LevelStarted,

	LevelObjectBlockChanged,

	LevelObjectEnable,

	LevelObjectDisable,

	LevelObjectStateChanged,

	LevelObjectStateRemoved,

	LevelObjectMousePressed,

	LevelObjectDropsProduced,

	LevelObjectReleased,

	BonusActivated,

	BonusDeactivated,

	DialogShow,

	DialogHide,

	InventoryItemUpdate,

	LevelUnlocked,

	LevelButtonClicked,

	LevelComplete,

	LoadedLocalizedImage,

	ContextMenuShowed,

	LevelObjectSpawned,

	ComicsEnded,

	ComicsBeginned,

	PathblockerAdded,

	LevelObjectDestroyed,

	LevelEnd,

	InventoryItemCraft,

	InventoryItemUpgrade,

	DamagingStateChange
}
