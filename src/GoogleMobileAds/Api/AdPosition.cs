/*
 * Named screen positions an ad can be placed at, including the four corners and the center.
 */
namespace GoogleMobileAds.Api
{
    // Ad positions.
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }
}
