/*
 * Defines an AI fielder dispatcher whose per-frame Execute override does nothing.
 */
namespace Game
{
    public class AiFielderDispatcherController : FielderDispatcherController
    {
        public AiFielderDispatcherController()
        {
        }
     
        public override void Execute(float deltaTime)
        {
        }
    }
}
