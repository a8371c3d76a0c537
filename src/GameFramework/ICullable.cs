namespace GameFramework
{
    /// <summary>
    /// Something that can be hidden when out of view.
    /// </summary>
    public interface ICullable
    {
    }
}
