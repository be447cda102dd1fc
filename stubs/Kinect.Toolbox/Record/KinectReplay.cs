// Replaces Kinect.Toolbox's KinectReplay: replays the color and depth frames of a .replay
// recording at their recorded pace. Skeleton frames are not read: reading ends at the first
// frame that is neither color nor depth.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Kinect.Toolbox.Record
{
    /// <summary>
    /// Indexes every color and depth frame up front, then replays each kind on its own task,
    /// waiting each frame's delay and raising its event through the constructor thread's context.
    /// It offers no SkeletonFrameReady event, unlike Kinect.Toolbox's KinectReplay, which also
    /// replays skeleton frames.
    /// </summary>
    public class KinectReplay
    {
        const int ColorKind = 1;
        const int DepthKind = 2;

        readonly BinaryReader reader;
        readonly SynchronizationContext context;
        readonly List<ReplayColorImageFrame> colorFrames = new List<ReplayColorImageFrame>();
        readonly List<ReplayDepthImageFrame> depthFrames = new List<ReplayDepthImageFrame>();
        readonly CancellationTokenSource stop = new CancellationTokenSource();

        public event EventHandler<ReplayColorImageFrameReadyEventArgs> ColorImageFrameReady;
        public event EventHandler<ReplayDepthImageFrameReadyEventArgs> DepthImageFrameReady;

        public KinectReplay(Stream stream)
        {
            context = SynchronizationContext.Current;
            reader = new BinaryReader(stream);
            reader.ReadInt32(); // the streams recorded

            while (stream.Position < stream.Length)
            {
                int kind = reader.ReadInt32();
                if (kind == ColorKind)
                    colorFrames.Add(new ReplayColorImageFrame(reader));
                else if (kind == DepthKind)
                    depthFrames.Add(new ReplayDepthImageFrame(reader));
                else
                    break;
            }
        }

        public void Start()
        {
            Task color = Task.Run(() => Replay(colorFrames, frame =>
            {
                EventHandler<ReplayColorImageFrameReadyEventArgs> handler = ColorImageFrameReady;
                if (handler != null)
                    handler(this, new ReplayColorImageFrameReadyEventArgs { ColorImageFrame = frame });
            }));
            Task depth = Task.Run(() => Replay(depthFrames, frame =>
            {
                EventHandler<ReplayDepthImageFrameReadyEventArgs> handler = DepthImageFrameReady;
                if (handler != null)
                    handler(this, new ReplayDepthImageFrameReadyEventArgs { DepthImageFrame = frame });
            }));
            Task.WhenAll(color, depth).ContinueWith(t => reader.Dispose());
        }

        // Signals the replay's tasks and returns at once: they may be waiting on the caller's thread.
        public void Stop()
        {
            stop.Cancel();
        }

        void Replay<T>(List<T> frames, Action<T> raise) where T : ReplayImageFrame
        {
            foreach (T frame in frames)
            {
                if (stop.Token.WaitHandle.WaitOne(TimeSpan.FromMilliseconds(frame.Delay)))
                    return;

                SendOrPostCallback callback = state =>
                {
                    if (!stop.IsCancellationRequested)
                        raise(frame);
                };
                if (context != null)
                    context.Send(callback, null);
                else
                    callback(null);
            }
        }
    }
}
