/// <summary>
/// Zoom kinds: none, zoomIn, zoomOut.
/// </summary>
public enum ZoomType
{
    none,
    zoomIn,
    zoomOut
}
