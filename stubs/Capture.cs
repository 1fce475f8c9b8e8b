// Stand-in for the capture-device library (a device this machine lacks). Filters lists the
// stand-in's devices; a Capture creates the file at Filename when it starts and closes it when
// it stops. It records nothing else.
using System;
using System.IO;

namespace CourseWare.Control.DirectX.Capture
{
    public class Filter
    {
    }

    public class Filters
    {
        public Filter[] VideoInputDevices = { new Filter() };
        public Filter[] AudioInputDevices = { new Filter() };
    }

    public class Capture : IDisposable
    {
        private FileStream file;

        public Capture(Filter videoDevice, Filter audioDevice)
        {
        }

        public string Filename { get; set; }
        public bool Cued { get { return false; } }

        public void Start()
        {
            file = File.Create(Filename);
        }

        public void Stop()
        {
            if (file != null)
                file.Dispose();
            file = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
