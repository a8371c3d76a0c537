namespace Game
{
    public static class eUmpireCallExt
    {
        /// <summary>
        /// A plain cast: the calls other than None follow UmpAnimHelper.AnimType's order.
        /// </summary>
        public static UmpAnimHelper.AnimType GetAnim(this eUmpireCall call)
        {
            return (UmpAnimHelper.AnimType)call;
        }
    }
}
