using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Describes a popup: title, description, buttons, how they are laid out and which has focus.
    /// </summary>
    public class PopupData
    {
        public string PopupTitle { get; set; }

        public string PopupDescription { get; set; }

        public List<PopupButtonData> Data { get; set; }

        public ePopupButtonSorting SortingType { get; set; }

        /// <summary>
        /// Index of the button focused when the popup opens.
        /// </summary>
        public int DefaultFocus { get; set; }

        /// <summary>
        /// Whether the back button closes the popup with a Cancel answer.
        /// </summary>
        public bool IsCancelable { get; set; }
    }
}
