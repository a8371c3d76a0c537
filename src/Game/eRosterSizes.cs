namespace Game
{
    public enum eRosterSizes
    {
        Size_16,
        Size_25
    }
}
