/*
 * Fielder control levels: Manual 0, Assisted 1, Automatic 2.
 */
namespace Game
{
	public enum eFielderControlType
	{
		Manual,
		Assisted,
		Automatic,
	}
}
