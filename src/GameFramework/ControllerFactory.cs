/*
 * Each Create method maps a device with the same test. Device.Ai gives the AI variant and
 * Device.LocalUserCount, which equals Network_Client, gives the network variant. Any other value,
 * Invalid included, gives the user variant.
 */
using Game;

namespace GameFramework
{
    /// <summary>
    /// Picks the controller for a player or the ball from the device of the user driving it: the
    /// AI, the remote player of a network game (Device.LocalUserCount) or a local input device.
    /// </summary>
    public static class ControllerFactory
    {
        public static FielderController CreateFielderController(Fielder fielder, Device device)
        {
            // Fielders use one class for every device; the device is passed on for the controller
            // itself to use.
            return new FielderController(fielder, device);
        }

        public static PitcherController CreatePitcherController(Fielder pitcher, Device device)
        {
            // Ai (5) and LocalUserCount (4) differ, so the order of the two tests does not change
            // the result.
            if (device == Device.Ai)
            {
                return new AiPitcherController(pitcher);
            }
            if (device == Device.LocalUserCount)
            {
                return new NetworkPitcherController(pitcher);
            }
            return new UserPitcherController(pitcher);
        }

        public static RunnerController CreateRunnerController(Runner runner, Device device)
        {
            // Runners also share one class. The flag is true for any device other than Ai and
            // LocalUserCount, for example UnityInputDevice1 or Invalid.
            return new RunnerController(runner, device != Device.Ai && device != Device.LocalUserCount);
        }

        public static BatterController CreateBatterController(Runner runner, Device device)
        {
            if (device == Device.Ai)
            {
                return new AiBatterController(runner);
            }
            if (device == Device.LocalUserCount)
            {
                return new NetworkBatterController(runner);
            }
            return new UserBatterController(runner);
        }

        public static BallController CreateBallController(Baseball baseball, Device device)
        {
            if (device == Device.Ai)
            {
                return new AiBallController();
            }
            if (device == Device.LocalUserCount)
            {
                return new NetworkBallController();
            }
            return new UserBallController();
        }
    }
}
