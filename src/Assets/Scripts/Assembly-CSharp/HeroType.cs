/// <summary>
/// Hero kind; NONE is 0, so it is the default value.
/// </summary>
[System.Serializable]
public enum HeroType
{
	NONE,

	MALE,

	FEMALE
}
