/*
 * Three sides numbered from 0, with no None value; Glove is 2.
 */
namespace Game
{
    public enum ePitchSide
    {
        Favorite,
        Opposite,
        Glove
    }
}
