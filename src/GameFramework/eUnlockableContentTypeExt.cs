namespace GameFramework
{
    public static class eUnlockableContentTypeExt
    {
        /// <summary>
        /// Every content type must be bought; none is always unlocked.
        /// </summary>
        public static UnlockableContentInfo GetInfo(this eUnlockableContentType contentType)
        {
            return new UnlockableContentInfo((int)contentType, false);
        }
    }
}
