// Replaces Kinect.Toolbox's ColorStreamManager: shows a recording's color frames in Bitmap.
using Kinect.Toolbox.Record;

namespace Kinect.Toolbox
{
    public class ColorStreamManager : ImageStreamManager
    {
        public void Update(ReplayColorImageFrame frame)
        {
            WritePixels(frame.Width, frame.Height, frame.GetPixelData());
        }
    }
}
