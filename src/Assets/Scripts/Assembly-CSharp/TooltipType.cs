/// <summary>
/// Tooltip styles; SimpleTooltip is 0 and thus the default value.
/// </summary>
[System.Serializable]
public enum TooltipType
{
	SimpleTooltip,

	InnerTooltip,

	CloudTooltip
}
