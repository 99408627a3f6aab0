/// <summary>
/// Normal and NotAvailable are aliases equal to EnoughColor (1) and NotEnoughColor (2).
/// </summary>
[System.Serializable]
public enum TooltipResourceTextColor
{
	NeutralColor,
	EnoughColor,
	NotEnoughColor, Normal = EnoughColor, NotAvailable = NotEnoughColor
}
