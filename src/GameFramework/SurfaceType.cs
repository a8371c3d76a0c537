namespace GameFramework
{
    public enum SurfaceType
    {
        /// <summary>
        /// None is 0, so an unset surface reads as None.
        /// </summary>
        None,
        Dirt,
        Grass,
        Redslag,
    }
}
