/// <summary>
/// A holder that hands out a serializable 2D array by index and accepts one back.
/// </summary>
public interface ICanContainArray2D<ArrayT>
{
    ArrayT GetSerializableArray2D(int aIndex);

    void SetSerializableArray2D(ArrayT aArray);
}
