using System;

namespace Game
{
    /// <summary>
    /// The lettering of a uniform: its font and how the name and back number are drawn.
    /// </summary>
    [Serializable]
    public class CYVERAUniformTextInfo
    {
        public eUniformFont Font { get; set; }
        public CYVERAUniformLabelInfo NameLabel { get; set; }
        public CYVERAUniformLabelInfo BackNumberLabel { get; set; }

        public CYVERAUniformTextInfo()
        {
            NameLabel = new CYVERAUniformLabelInfo();
            BackNumberLabel = new CYVERAUniformLabelInfo();
        }
    }
}
