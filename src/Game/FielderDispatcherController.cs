/*
 * Base fielder dispatcher controller, with a virtual per-frame Execute that has an empty body.
 */
namespace Game
{
    public class FielderDispatcherController : Controller
    {
        public FielderDispatcherController()
        {
        }

        public virtual void Execute(float deltaTime)
        {
        }


    }
}
