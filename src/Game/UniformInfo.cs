/*
 * Holds the textures, colors and team data that describe a single uniform.
 */
using UnityEngine;

namespace Game
{
	public class UniformInfo
	{
		public Texture2D FullBodyTexture { get; set; }
		public eUniform Id { get; set; }
		public MLBUniformTextInfo TextInfo { get; set; }
		public Color TeamColor { get; set; }
		public Color BattingGloveColor { get; set; }
		public Color BattingHelmetColor { get; set; }
		public MLBTeamInfo TeamInfo { get; set; }

		public UniformInfo()
		{
		}
		
		/// <summary>
		/// Releases only the texture and text info. Id, the colors and TeamInfo keep their values.
		/// </summary>
		public void Clear()
		{
			FullBodyTexture = null;
			TextInfo = null;
		}
	}
}
