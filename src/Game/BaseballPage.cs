/*
 * An ObjectPage titled "Ball" whose Dispose only defers to the base class.
 */
using GameFramework.debug.control;

namespace Game
{
public class BaseballPage : ObjectPage
{
	public BaseballPage()
		: base("Ball")
	{
	}

	public override void Dispose()
	{
		base.Dispose();
	}
}
}
