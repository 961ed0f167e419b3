/*
 * Supplies a parameterless, void-returning delegate type within the System.Windows.Forms
 * namespace.
 */
namespace System.Windows.Forms
{
    /// <summary>
    /// Any method with no parameters and no return value can be assigned.
    /// </summary>
    public delegate void Action();
}
