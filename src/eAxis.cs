/// <summary>
/// Axes an AI sets on the input controller; ke_Count sizes the tables.
/// </summary>
public enum eAxis
{
    ke_None = -1,
    ke_Count
}
