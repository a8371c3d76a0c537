/*
 * None is -1, so Dive is 0, Normal 1, Jump 2 and Count 3.
 */
namespace Game
{
	public enum eCatchZoneType
	{
		None = -1,
		Dive,
		Normal,
		Jump,
		Count
	}
}
