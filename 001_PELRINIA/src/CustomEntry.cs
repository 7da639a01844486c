/*
 * Declares an Entry subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace PELRINIA
{
    public class CustomEntry : Entry
    {
    }
}
