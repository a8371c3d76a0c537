namespace Game
{
	public static class PlayerSubtitutionTypeExt
	{
		public static bool IsValid(this PlayerSubtitutionType type)
		{
			// Relies on the enum values from Pitcher to DoublePitcher forming one contiguous
			// range.
			return type >= PlayerSubtitutionType.Pitcher && type <= PlayerSubtitutionType.DoublePitcher;
		}
	}
}
