using GameFramework.debug.control;
using GameFramework.debug.command;

namespace Game.debug
{
/// <summary>
/// Debug page titled "Pitch".
/// </summary>
public class PitchPage : Page
{
	public PitchPage()
		: base("Pitch")
	{
	}
}
}
