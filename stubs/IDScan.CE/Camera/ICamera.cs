// Stands in for the framework's camera interface: the members the camera window calls.
using System;

namespace IDScan.CE.Camera
{
    public enum FlashMode
    {
        Off,
        On,
        Auto
    }

    public enum AspectRatio
    {
        Ratio4b3
    }

    public enum FileLocation
    {
        Dynamic
    }

    /// <summary>
    /// A camera that previews into a window and captures a picture into a file.
    /// </summary>
    public interface ICamera
    {
        void Open(IntPtr owner);

        void SetSize(int x, int y, int width, int height, AspectRatio ratio);

        void SetFlashMode(FlashMode mode);

        void Start();

        void SetFile(string path, string fileName, FileLocation location);

        void Capture();

        void Suspend();

        void Resume();

        void Close();
    }
}
