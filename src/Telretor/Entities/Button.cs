namespace Telretor.Entities
{
    /// <summary>
    /// A node that holds a button.
    /// </summary>
    public class Button : Node
    {
    }
}
