using Zaldato.CommonControls;

namespace Zaldato.Dispatcher.CommonUserControls
{
    /// <summary>
    /// A clickable SVG icon, such as the arrows and the close mark of the viewers.
    /// </summary>
    public class Icon : SvgViewboxEx
    {
    }

    /// <summary>
    /// A button drawn as an SVG icon, such as the clear mark of the search box.
    /// </summary>
    public class IconButton : SvgButton
    {
    }

    /// <summary>
    /// The round SVG button of the call window (camera, microphone).
    /// </summary>
    public class CircleBadgeSvgButton : SvgButton
    {
    }
}
