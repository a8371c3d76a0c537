namespace Game
{
	public enum OptionsType
	{
		MainMenuOptions,
		PauseMenuOptions
	}
	
	public static class OptionsTypeExt
	{
		/// <summary>
		/// True only for defined values; this relies on them running from 0 without gaps.
		/// </summary>
		public static bool IsValid( this OptionsType type )
		{
			return ( type >= 0 ) && ( type < (OptionsType) System.Enum.GetValues( typeof(OptionsType) ).Length );
		}	
	}
}
