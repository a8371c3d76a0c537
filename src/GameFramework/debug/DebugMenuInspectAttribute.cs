namespace GameFramework.debug
{
    /// <summary>
    /// Marks a field or property whose value an ObjectPage shows in the debug menu.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class DebugMenuInspectAttribute : System.Attribute
    {
        public DebugMenuInspectAttribute(string name = null, string category = null)
        {
            Name = name;
            Category = category;
        }

        public string Name { get; private set; }

        public string Category { get; private set; }
    }
}
