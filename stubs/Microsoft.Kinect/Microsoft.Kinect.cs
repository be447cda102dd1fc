// Stand-in for the Kinect for Windows SDK 1.x (Microsoft.Kinect), a device's SDK that is not
// rebuilt: only the types that RecordLibrasUI declares fields of, with no members.
namespace Microsoft.Kinect
{
    public struct DepthImagePixel
    {
    }

    public class KinectSensor
    {
    }

    public class Skeleton
    {
    }
}
