// Stand-in for the monitor SDK's patch positions: where a test patch is shown on the screen.
namespace Devices
{
    public enum ScreenPosition
    {
        Centre,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }
}
