/*
 * Defines a class holding one settable version string, with no behavior.
 */
using Rg.Plugins.Popup.Pages;

namespace PELRINIA
{
    public class AndroidVersion
    {
        public string version { get; set; }
    }
}
