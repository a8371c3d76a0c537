using GameFramework;

namespace DialogDefine
{
    /// <summary>
    /// User answer result
    /// result that dialog return
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// None is declared last, so it is 4 and not the default value; a zeroed DialogResult reads
        /// as Ok.
        /// </summary>
        Ok,
        Yes,
        No,
        Cancel,
        None
    }

    /// <summary>
    /// Structure that is used to build dialog.
    /// </summary>
    public struct DialogDoneResult
    {
        /// <summary>
        /// Records which device gave the answer.
        /// </summary>
        public Device Device;
        public DialogResult Answer;
    }
}
