using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace JalvoTix.Media_Slider_Files
{
    /// <summary>
    /// Loads images off the UI thread, one after another in the order they were queued, and
    /// raises ElementLoaded on the UI thread for each.
    /// </summary>
    public class BackgroundLoader
    {
        private readonly Dispatcher UI_DISPATCHER = Dispatcher.CurrentDispatcher;
        private Task _queue = Task.FromResult(0);
        private volatile bool _cancelled;

        public event EventHandler<MsBackgroundLoadEventArgs> ElementLoaded;

        /// <summary>
        /// Queues an image file; tag is handed back with the loaded image.
        /// </summary>
        public void AddImageToQueue(string path, int tag)
        {
            // Each load continues the one queued before it, so images load in queue order.
            _queue = _queue.ContinueWith(previous =>
                                         {
                                             if (_cancelled)
                                                 return;
                                             // Frozen so that the image can be handed to the UI
                                             // thread.
                                             var image = ImageHelperLib.LoadBitmapSafely(new Uri(path), true);
                                             if (image == null)
                                                 return;
                                             image.Freeze();
                                             UI_DISPATCHER.BeginInvoke(new Action(() => RaiseElementLoaded(image, tag)));
                                         }, TaskScheduler.Default);
        }

        /// <summary>
        /// Drops what is queued. After this the loader raises no ElementLoaded, even for an image
        /// that was already loading.
        /// </summary>
        public void CancelWorker()
        {
            _cancelled = true;
        }

        private void RaiseElementLoaded(BitmapImage image, int tag)
        {
            if (_cancelled || ElementLoaded == null)
                return;
            ElementLoaded(this, new MsBackgroundLoadEventArgs(new LoadedImage {LoadedBitmapImage = image, Tag = tag}));
        }
    }
}
