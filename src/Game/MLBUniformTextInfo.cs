using System;

namespace Game
{
    /// <summary>
    /// The lettering of one particular uniform.
    /// </summary>
    [Serializable]
    public class MLBUniformTextInfo : CYVERAUniformTextInfo
    {
        public eUniform Id { get; set; }
    }
}
