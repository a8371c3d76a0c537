/*
 * Holds one uniform menu entry. UniformSelectRenderer shows its Label, and shows its
 * UniformTexture2D when asked for this entry's Uniform. Neither constructor sets the texture.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// One entry of a team's uniform menu.
    /// </summary>
    public class UniformSelectionData
    {
        public int Id { get; set; }
        public eUniform Uniform { get; set; }
        public string Label { get; set; }
        public Texture2D UniformTexture2D { get; set; }

        public UniformSelectionData()
        {
        }

        public UniformSelectionData(int id, eUniform uniform, string label)
        {
            Id = id;
            Uniform = uniform;
            Label = label;
        }
    }
}
