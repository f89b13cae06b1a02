// Stand-in for the camera device: the preview is not drawn, and a capture writes a blank
// picture into the file SetFile named, then posts the driver's capture-completed notification
// to the message windows.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.WindowsCE.Forms;

namespace IDScan.CE.Camera
{
    public sealed class FolderCamera : ICamera
    {
        private const int WM_APP_EVENT_NOTIFY = 0x0400 + 0x3f1;
        private const int WM_MEDIA_EVENT = 0x101;
        private const int EC_CAP_FILE_COMPLETED = 0x101;
        private const int EC_CAP_FILE_WRITE_ERROR = 0x104;
        private string _path;
        private string _fileName;
        private Size _size = new Size(320, 240);

        public FlashMode FlashMode { get; private set; }

        public bool IsOpen { get; private set; }

        public void Open(IntPtr owner)
        {
            IsOpen = true;
        }

        public void SetSize(int x, int y, int width, int height, AspectRatio ratio)
        {
            _size = new Size(Math.Max(width, 1), Math.Max(height, 1));
        }

        public void SetFlashMode(FlashMode mode)
        {
            FlashMode = mode;
        }

        public void Start()
        {
        }

        public void SetFile(string path, string fileName, FileLocation location)
        {
            _path = path;
            _fileName = fileName;
        }

        /// <summary>
        /// Writes &lt;path&gt;/&lt;file name&gt;.jpg, a blank picture of the preview size.
        /// </summary>
        public void Capture()
        {
            int result = EC_CAP_FILE_COMPLETED;
            try
            {
                Directory.CreateDirectory(_path);
                using (var picture = new Bitmap(_size.Width, _size.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(picture))
                    {
                        graphics.Clear(Color.White);
                    }
                    using (FileStream file = File.Create(Path.Combine(_path, _fileName + ".jpg")))
                    {
                        picture.Save(file, ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception)
            {
                result = EC_CAP_FILE_WRITE_ERROR;
            }
            Message message = Message.Create(MessageWindow.HWND_BROADCAST, WM_APP_EVENT_NOTIFY, new IntPtr(WM_MEDIA_EVENT), new IntPtr(result));
            MessageWindow.PostMessage(ref message);
        }

        public void Suspend()
        {
        }

        public void Resume()
        {
        }

        public void Close()
        {
            IsOpen = false;
        }
    }
}
