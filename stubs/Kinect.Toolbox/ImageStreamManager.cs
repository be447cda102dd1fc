// Replaces Kinect.Toolbox: what the color and depth stream managers share, a Bgr32 bitmap of the
// last frame that a bound Image shows.
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Kinect.Toolbox
{
    public abstract class ImageStreamManager : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public WriteableBitmap Bitmap { get; private set; }

        // Writes Bgr32 pixels into Bitmap, made anew on the first frame or when the size changes.
        protected void WritePixels(int width, int height, byte[] pixels)
        {
            if (Bitmap == null || Bitmap.PixelWidth != width || Bitmap.PixelHeight != height)
            {
                Bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Bitmap"));
            }
            Bitmap.WritePixels(new Int32Rect(0, 0, width, height), pixels, width * 4, 0);
        }
    }
}
