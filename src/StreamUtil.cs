using System.IO;

internal static class StreamUtil
{
    // Hands back the stream it is given, unchanged.
    internal static Stream dg(Stream stream)
    {
        return stream;
    }
}
