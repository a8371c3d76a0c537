namespace GameFramework.debug.control
{
    /// <summary>
    /// A titled page of the debug menu.
    /// </summary>
    public class Page : System.IDisposable
    {
        public Page(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }

        public virtual void Dispose()
        {
        }
    }
}
