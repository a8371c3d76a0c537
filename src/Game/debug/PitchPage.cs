/*
 * A Page titled "Pitch" with no members beyond its constructor.
 */
using GameFramework.debug.control;

namespace Game.debug
{
public class PitchPage : Page
{
	public PitchPage()
		: base("Pitch")
	{
	}
}
}
