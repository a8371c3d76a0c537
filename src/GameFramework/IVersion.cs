namespace GameFramework
{
    /// <summary>
    /// The version stamp written at the start of a save file; SaveObject reads and checks it.
    /// </summary>
    public interface IVersion
    {
        void SetFrom(System.IO.Stream stream);

        void Serialize(System.IO.Stream stream);

        bool IsCompatible(IVersion olderVersion);
    }
}
