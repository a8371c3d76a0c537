using GFContextLib;

namespace Game
{
    /// <summary>
    /// The component of the game mode context; it adds nothing to the context's life cycle.
    /// </summary>
    public class GameModeComponent : GFContextComponent
    {
        public GameModeComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }
    }
}
