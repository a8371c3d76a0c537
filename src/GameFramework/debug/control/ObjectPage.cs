namespace GameFramework.debug.control
{
    /// <summary>
    /// A debug page showing one object: its [DebugMenuInspect] members and [DebugMenuInvoke]
    /// methods.
    /// </summary>
    public class ObjectPage : Page
    {
        public ObjectPage(string title, object obj = null)
            : base(title)
        {
            Object = obj;
        }

        public object Object { get; protected set; }

        public override void Dispose()
        {
            Object = null;
            base.Dispose();
        }
    }
}
