namespace GameFramework.debug.control
{
    public enum ParentalControlCategory
    {
        /// <summary>
        /// The only member, and so also the enum's default value.
        /// </summary>
        eOnlineFriendsList,
    }
}
