// Stand-in for AForge.NET's AForge.Video.VFW: only the constructor that RecordLibrasUI calls.
// It writes no AVI file; the window never writes to it.
namespace AForge.Video.VFW
{
    public class AVIWriter
    {
        public AVIWriter(string codec)
        {
        }
    }
}
