/*
 * Three update groups valued 0 to 2: cover, AI and camera.
 */
namespace Game
{
    public enum UpdateGroups
    {
        Cover,
        Ai,
        Camera
    }
}
