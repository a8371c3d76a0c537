namespace Game
{
    /// <summary>
    /// A menu entry: its id, texts and whether it can be chosen.
    /// </summary>
    public class CommonButtonData
    {
        public int Uid { get; set; }

        public string Label { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Text of the control (button glyph) shown beside the entry.
        /// </summary>
        public string Control { get; set; }

        /// <summary>
        /// Label of the entry's action button.
        /// </summary>
        public string LabelButton { get; set; }

        public bool IsLocked { get; set; }
    }
}
