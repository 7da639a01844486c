/*
 * Chooses which side an image sits on; Left, as value 0, is the default.
 */
namespace PELRINIA.Renderers
{
    public enum ImageAlignment
    {
        Left,
        Right
    }
}
