/*
 * Render queue values by name. Player and Equipment sit right after Geometry, at 2001 and 2002.
 */
namespace Game
{
	public static class RenderQueue
	{
		public static int Background = 1000;
        public static int Geometry = 2000;
        public static int Player = Geometry + 1;
        public static int Equipment = Geometry + 2;
        public static int AlphaTest = 2450;
		public static int Transparent = 3000;
		public static int Overlay = 4000;
	}
}
