/*
 * Replays recorded Kinect sessions from .replay files, showing their color and depth streams in
 * the window and saving depth frames to disk as BMP images. On load, the two image controls are
 * bound to a color manager and a depth manager, and each replayed frame is pushed into them.
 * Button_Click first creates RGB, Depth and Squel folders under the repository typed in
 * txtNewRepository, which sets the path fields. It then starts the replay, whose depth frames go
 * through the depth manager and are written into the Depth folder. btnReplay_Click starts a replay
 * without creating folders, so frames are saved only if a Depth path was set and exists.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Threading;
using Microsoft.Kinect;
using Kinect.Toolbox;
using Kinect.Toolbox.Record;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Threading;


using AForge.Video;
using AForge.Video.VFW;

namespace RecordLibrasUI
{
    public partial class MainWindow
    {
        private byte[] depthFrame32;
        private short[] depthPixelData = null;
        private byte[] convertedDepthBits = null;
        private string gRGBPath;
        private string gDepthPath;
        private string gSquelPath;

        BmpBitmapEncoder encoder;
        private int RedIndex = 0, GreenIndex = 0, BlueIndex = 0;


        private DepthImagePixel[] depthPixels;


        /// <summary>
        /// The display images bind to these two managers, so each Update call on them is what
        /// refreshes the picture on screen.
        /// </summary>
        readonly ColorStreamManager colorManager = new ColorStreamManager();
        readonly DepthStreamManager depthManager = new DepthStreamManager();
        readonly ContextTracker contextTracker = new ContextTracker(40, 0.05f);
        readonly AlgorithmicPostureDetector algorithmicPostureRecognizer = new AlgorithmicPostureDetector();

        KinectSensor KinectConectado = null;
        AudioStreamManager audioManager;
        SkeletonDisplayManager skeletonDisplayManager;


        bool controlerRecord = false;
        private bool recordNextFrameForPosture;
        Skeleton[] skeletons;

        KinectRecorder recorder;
        KinectReplay replay;

        TemplatedGestureDetector circleGestureRecognizer;
        SwipeGestureDetector swipeGestureRecognizer;
        TemplatedPostureDetector templatePostureDetector;


        AVIWriter GlobalWriter = new AVIWriter("DIB");

        System.Drawing.Bitmap GlobalBMP;


        int[] yuvTemp;

        string circleKBPath;
        string letterT_KBPath;
        BindableNUICamera nuiCamera;

        public MainWindow()
        {
            InitializeComponent();
            encoder = new BmpBitmapEncoder();
            // An anonymous object carrying the UI thread's managed id is the window's data
            // context, so XAML bindings can show which thread built the window.
            DataContext = new { ThreadId = Thread.CurrentThread.ManagedThreadId };
        }

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            InicializarKinect();
        }

        private void InicializarKinect()
        {
            // Binding here rather than in the constructor means the image controls exist and the
            // managers are ready before any replay pushes frames.
            imgRGB.DataContext = colorManager;
            imgDepth.DataContext = depthManager;  
        }

        private void btnReplay_Click(object sender, RoutedEventArgs e)
        {

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select filename";
            openFileDialog.Filter = "Replay files|*.replay";

            if (openFileDialog.ShowDialog() == true)
            {
                // A running replay is stopped before the field is overwritten, so two replays do
                // not feed the same images at once.
                if (replay != null)
                {
                    replay.ColorImageFrameReady -= new EventHandler<ReplayColorImageFrameReadyEventArgs>(replay_ColorImageFrameReady);
                    replay.Stop();
                    
                }
                try
                {
                    // The stream is handed to KinectReplay and stays open while it reads; a
                    // failure to open or parse is reported in a message box and leaves no new
                    // replay started.
                    Stream recordStream = File.OpenRead(openFileDialog.FileName);
                    replay = new KinectReplay(recordStream);
                    replay.ColorImageFrameReady += new EventHandler<ReplayColorImageFrameReadyEventArgs>(replay_ColorImageFrameReady);
                    replay.DepthImageFrameReady += new EventHandler<ReplayDepthImageFrameReadyEventArgs>(replay_DepthImageFrameReady);
                    replay.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Algo aconteceu ao abrir a gravação: " + ex.Message);
                }
                
            }
            
        }

        void replay_DepthImageFrameReady(object sender, ReplayDepthImageFrameReadyEventArgs e)
        {
            // The threshold is read again on every depth frame, so edits take effect mid-replay;
            // while the box holds no integer the last threshold read is kept.
            int threshold;
            if (int.TryParse(txtThreshold.Text, out threshold))
                depthManager.GThreshold = threshold;
            // Update turns the replayed depth frame into a BitmapSource for display, and that same
            // bitmap is then saved to disk.
            ProcessarDepthFrame(depthManager.Update(e.DepthImageFrame));
            
          
            
        }

        void replay_ColorImageFrameReady(object sender, ReplayColorImageFrameReadyEventArgs e)
        {
            // Color frames are only displayed; nothing in this path writes RGB images to the RGB
            // folder.
            colorManager.Update(e.ColorImageFrame);
       }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (replay != null)
                    replay.Stop();

                Microsoft.Win32.OpenFileDialog openFile = new Microsoft.Win32.OpenFileDialog();

                openFile.Filter = ".Replay Files (.replay)|*.replay";
                openFile.FilterIndex = 1;
                // Several files can be picked, but FileName returns only the first selected file,
                // so only that one is replayed.
                openFile.Multiselect = true;
                if (openFile.ShowDialog() != true)
                    return;

                Stream recordStream = File.OpenRead(openFile.FileName);

                // Folders are created before the replay starts, so gDepthPath is already set when
                // the first depth frame arrives.
                CreateDirectories();


                replay = new KinectReplay(recordStream);
                replay.ColorImageFrameReady += new EventHandler<ReplayColorImageFrameReadyEventArgs>(replay_ColorImageFrameReady);
                replay.DepthImageFrameReady += new EventHandler<ReplayDepthImageFrameReadyEventArgs>(replay_DepthImageFrameReady);
                replay.Start();

            }
            catch (Exception ex)
            {
                MessageBox.Show("Algo aconteceu ao abrir a gravação: " + ex.Message);
            }
        }

       

        /// <summary>
        /// Each of the three subfolders is created when missing, and its path field is set in both
        /// cases. If an exception interrupts this, the fields not yet reached keep their earlier
        /// values.
        /// </summary>
        public void CreateDirectories()
        {
            try
            {




                if (!Directory.Exists(txtNewRepository.Text + "\\RGB"))
                {
                    Directory.CreateDirectory(txtNewRepository.Text + "\\RGB");
                    gRGBPath = txtNewRepository.Text + "\\RGB";
                }
                else{
                    gRGBPath = txtNewRepository.Text + "\\RGB";
                }

                if (!Directory.Exists(txtNewRepository.Text + "\\Depth"))
                {
                    Directory.CreateDirectory(txtNewRepository.Text + "\\Depth");
                    gDepthPath = txtNewRepository.Text + "\\Depth";
                }
                else{
                    gDepthPath = txtNewRepository.Text + "\\Depth";
                }

                if (!Directory.Exists(txtNewRepository.Text + "\\Squel"))
                {
                    Directory.CreateDirectory(txtNewRepository.Text + "\\Squel");
                    gSquelPath = txtNewRepository.Text + "\\Squel";
                }
                else
                {
                    gSquelPath = txtNewRepository.Text + "\\Squel";
                }


            }
            catch (Exception e)
            {
                MessageBox.Show("Algo aconteceu ao criar os diretórios:" + e.Message);
            }


        }

        /// <summary>
        /// Writes one depth bitmap as a BMP file, but only when gDepthPath names an existing
        /// folder; Directory.Exists returns false for a null path, so nothing is saved before
        /// CreateDirectories has run. A null frame is skipped.
        /// </summary>
        public void ProcessarDepthFrame(BitmapSource pFrame)
        {
            try{
            
            if (!Directory.Exists(gDepthPath))
                return;

            if (pFrame != null)
            {
                // A fresh encoder is built for every frame because a BitmapEncoder can be saved
                // only once; the finally block drops it afterwards.
                encoder = new BmpBitmapEncoder();

            

                // The name comes from the current time to the millisecond; saves are at least
                // 400 ms apart (see below), so each frame gets its own file.
                using (FileStream fileStream = new FileStream(gDepthPath + "\\" + System.DateTime.Now.ToString("ddMMyyyy HHmmssfff") + "Depth.bmp", FileMode.Create))
                {
                    encoder.Frames.Add(BitmapFrame.Create(pFrame));
                    encoder.Save(fileStream);
                    fileStream.Close();
                    // The 400 ms sleep blocks whichever thread raised the depth event, which
                    // spaces saves apart and slows delivery of the following frames.
                    Thread.Sleep(400);
                }
            }
            }catch(Exception e){
                // An error is shown in a message box rather than rethrown, so one bad frame does
                // not end the replay handler.
                MessageBox.Show("Algo aconteceu ao salvar frame de profunidade: " + e.Message);
            }
            finally
            {
                encoder = null;
            }
        }

        private void imgDepth_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        
    }
}
