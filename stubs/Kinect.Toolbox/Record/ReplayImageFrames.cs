// Replaces Kinect.Toolbox: the color and depth frames of a .replay recording and the arguments
// of the events that hand them on. A frame keeps only where its pixels lie in the recording and
// reads them when it is shown.
using System;
using System.IO;

namespace Kinect.Toolbox.Record
{
    public abstract class ReplayImageFrame
    {
        readonly BinaryReader reader;
        readonly long pixelsPosition;
        readonly int pixelsLength;

        // Reads the frame's fields after its kind and leaves the reader past its pixels.
        protected ReplayImageFrame(BinaryReader reader, int bytesPerCount)
        {
            this.reader = reader;
            Delay = reader.ReadInt64();
            reader.ReadInt32(); // bytes per pixel
            reader.ReadInt32(); // image format
            Width = reader.ReadInt32();
            Height = reader.ReadInt32();
            reader.ReadInt32(); // frame number
            pixelsLength = reader.ReadInt32() * bytesPerCount;
            pixelsPosition = reader.BaseStream.Position;
            reader.BaseStream.Seek(pixelsLength, SeekOrigin.Current);
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        // Milliseconds since the previous frame of the same kind.
        internal long Delay { get; private set; }

        protected byte[] ReadPixelBytes()
        {
            lock (reader)
            {
                reader.BaseStream.Position = pixelsPosition;
                return reader.ReadBytes(pixelsLength);
            }
        }
    }

    public class ReplayColorImageFrame : ReplayImageFrame
    {
        internal ReplayColorImageFrame(BinaryReader reader)
            : base(reader, 1)
        {
        }

        // Bgr32 pixels, rows top to bottom.
        public byte[] GetPixelData()
        {
            return ReadPixelBytes();
        }
    }

    public class ReplayDepthImageFrame : ReplayImageFrame
    {
        internal ReplayDepthImageFrame(BinaryReader reader)
            : base(reader, 2)
        {
        }

        // One value a pixel: the depth in millimetres shifted left by 3, the player index below.
        public short[] GetPixelData()
        {
            byte[] bytes = ReadPixelBytes();
            short[] values = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * 2);
            return values;
        }
    }

    public class ReplayColorImageFrameReadyEventArgs : EventArgs
    {
        public ReplayColorImageFrame ColorImageFrame { get; set; }
    }

    public class ReplayDepthImageFrameReadyEventArgs : EventArgs
    {
        public ReplayDepthImageFrame DepthImageFrame { get; set; }
    }
}
