/// <summary>
/// One video that a VideoParser found on a page; the parsers hand them to their done action.
/// </summary>
internal class ParsedVideoInfo
{
}
