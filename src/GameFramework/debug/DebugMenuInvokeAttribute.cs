namespace GameFramework.debug
{
    /// <summary>
    /// Marks a method without parameters that an ObjectPage offers as a debug menu command.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class DebugMenuInvokeAttribute : System.Attribute
    {
        public DebugMenuInvokeAttribute(string name = null)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
