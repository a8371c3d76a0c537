/*
 * Pairs the base unlock flag with IndexInData, the position of the item in the purchase catalog's
 * Items list.
 */
using GameFramework;

namespace GameFramework
{
    public class UnlockableContentInfo : BaseUnlockableContentInfo
    {
        public int IndexInData;
        
        public UnlockableContentInfo(int index, bool alwaysUnlocked)
            : base(alwaysUnlocked)
        {
            IndexInData = index;
        }
    }
}
