// Replaces Kinect.Toolbox's DepthStreamManager: shows a recording's depth frames in Bitmap as
// gray levels, brighter when nearer, black where the depth is unknown or past GThreshold.
using System;
using System.Windows.Media.Imaging;
using Kinect.Toolbox.Record;

namespace Kinect.Toolbox
{
    public class DepthStreamManager : ImageStreamManager
    {
        const int MaxDepth = 4095;

        // Millimetres.
        public int GThreshold { get; set; }

        public BitmapSource Update(ReplayDepthImageFrame frame)
        {
            short[] values = frame.GetPixelData();
            byte[] pixels = new byte[values.Length * 4];
            for (int i = 0; i < values.Length; i++)
            {
                // The value's 16 bits are unsigned.
                int depth = (ushort)values[i] >> 3;
                if (depth == 0 || depth > GThreshold)
                    continue;

                byte level = (byte)(255 - Math.Min(depth, MaxDepth) * 255 / MaxDepth);
                pixels[i * 4] = level;
                pixels[i * 4 + 1] = level;
                pixels[i * 4 + 2] = level;
            }
            WritePixels(frame.Width, frame.Height, pixels);
            return Bitmap;
        }
    }
}
