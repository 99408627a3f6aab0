[System.Serializable]
public enum TooltipResourceTextColor
{
	NeutralColor,
	EnoughColor,
	NotEnoughColor
}
