/// <summary>
/// Kinds of achievement goal, with NONE as the default zero value.
/// </summary>
public enum AchieveType
{
	NONE,
	COLLECT,
	ENTITY,
	ITEMSPRODUCED,
	UNLOCK
}
