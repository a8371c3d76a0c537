namespace Game
{
	public enum OptionsType
	{
		/// <summary>
		/// Count equals 2.
		/// </summary>
		MainMenuOptions,
		PauseMenuOptions,
		Count
	}
	
	public static class OptionsTypeExt
	{
		/// <summary>
		/// True only for the values before Count; this relies on them running from 0 without gaps.
		/// </summary>
		public static bool IsValid( this OptionsType type )
		{
			return ( type >= 0 ) && ( type < OptionsType.Count );
		}	
	}
}
