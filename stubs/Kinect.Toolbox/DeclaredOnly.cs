// Replaces Kinect.Toolbox: the classes that RecordLibrasUI only declares or constructs, with no
// members beyond those calls. They detect nothing and record nothing.
namespace Kinect.Toolbox
{
    public class ContextTracker
    {
        public ContextTracker(int windowSize, float threshold)
        {
        }
    }

    public class AlgorithmicPostureDetector
    {
    }

    public class AudioStreamManager
    {
    }

    public class SkeletonDisplayManager
    {
    }

    public class TemplatedGestureDetector
    {
    }

    public class SwipeGestureDetector
    {
    }

    public class TemplatedPostureDetector
    {
    }

    public class BindableNUICamera
    {
    }
}

namespace Kinect.Toolbox.Record
{
    public class KinectRecorder
    {
    }
}
