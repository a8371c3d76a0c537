namespace Game
{
    /// <summary>
    /// One button of a popup: its label and the kind of answer it gives.
    /// </summary>
    public class PopupButtonData
    {
        /// <summary>
        /// The answer a button gives; a button without a type is a positive answer.
        /// </summary>
        public enum eButtonType
        {
            PositiveAnswer,
            NegativeAnswer,
            Cancel,
            Confirm,
            Choice1,
            Choice2,
            Choice3
        }

        public eButtonType Type { get; set; }

        public string Label { get; set; }
    }
}
