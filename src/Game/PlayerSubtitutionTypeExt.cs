namespace Game
{
	public static class PlayerSubtitutionTypeExt
	{
		public static bool IsValid(this PlayerSubtitutionType type)
		{
			// Relies on the enum values from None to ReplaceFromDugout forming one contiguous
			// range.
			return type >= PlayerSubtitutionType.None && type <= PlayerSubtitutionType.ReplaceFromDugout;
		}
	}
}
