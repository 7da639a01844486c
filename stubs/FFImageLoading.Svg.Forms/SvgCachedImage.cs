// Stand-in for FFImageLoading.Svg.Forms (not served by any registry here): SvgCachedImage is a CachedImage (an Image) given an SVG file or URL as its Source.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
