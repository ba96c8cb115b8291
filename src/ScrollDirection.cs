/*
 * Horizontal scroll directions, left or right, in the UI namespace.
 */
namespace UI
{
    public enum ScrollDirection { left, right }
}
