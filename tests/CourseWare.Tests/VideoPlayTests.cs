/*
 * Exercises VideoPlay on a live form against generated files. Each test gets its own temporary
 * folder and a VideoPlay that the constructor shows in a form, and Dispose closes the form and
 * removes the folder. Media writes silent WAV files under any chosen name, so tests can drive
 * loading, seeking, duration and capture without real media.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AxWMPLib;
using CourseWare.Control;
using CourseWare.Control.DirectX.Capture;
using Xunit;

namespace CourseWare.Tests
{
    public class VideoPlayTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly VideoPlay video = new VideoPlay();
        private readonly AxWindowsMediaPlayer player;
        private readonly Form form;

        public VideoPlayTests()
        {
            Directory.CreateDirectory(folder);
            // The player is taken as the first child control, so the tests rely on VideoPlay
            // adding it first.
            player = (AxWindowsMediaPlayer)video.Controls[0];
            form = Ui.Show(video);
        }

        public void Dispose()
        {
            form.Dispose();
            Directory.Delete(folder, true);
        }

        // A silent 8 kHz, 8-bit mono WAV of the given length, which mediainfo reads by its content.
        private string Media(string name, double seconds)
        {
            // The file uses one byte per sample at 8000 samples a second, so 95.8 seconds gives
            // 766400 data bytes after truncation.
            int length = (int)(8000 * seconds);
            string file = Path.Combine(folder, name);
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after this field: the 36 remaining header bytes
                // plus the data.
                writer.Write(36 + length);
                writer.Write("WAVEfmt ".ToCharArray());
                foreach (int value in new[] { 16, 0x10001, 8000, 8000, 0x80001 })
                    writer.Write(value);
                writer.Write("data".ToCharArray());
                writer.Write(length);
                writer.Write(new byte[length]);
            }
            return file;
        }

        [Fact]
        public void LoadVideoPlaysAndShowsTheFile()
        {
            foreach (string file in new[] { Media("a.wmv", 1), Media("b.mp3", 1) })
            {
                video.LoadVideo(file);
                Assert.Equal(file, player.URL);
                Assert.Equal("Playing " + Path.GetFileName(file), player.Text);
                Assert.True(player.Visible);
            }

            // A blank path leaves the previously loaded file in the player.
            video.LoadVideo("  ");
            Assert.EndsWith("b.mp3", player.URL);
            Assert.Equal(1, Ui.Answer(DialogResult.OK, () => video.LoadVideo(Path.Combine(folder, "noextension"))));
            video.Clear();
            Assert.Equal("Stopped b.mp3", player.Text);
        }

        [Fact]
        public void AWmvFileGivesItsNamePositionAndLength()
        {
            video.LoadVideo(Media("a.wmv", 95.8));
            Assert.Equal("a.wmv", video.currentPlayedFile);

            video.SetPosition(65);
            Assert.Equal(65, video.getPosition());
            // A position of 65 seconds is shown as minutes and seconds, "01:05".
            Assert.Equal("01:05", video.GetSpanTime());
            Assert.Equal(95.8, video.getDuration(), 1);
            // The length is the duration truncated to whole seconds, so 95.8 becomes 95 and the
            // later 2.5 becomes 2.
            Assert.Equal(95, video.CurrentPlayFileLength);

            video.DoStop();
            Assert.Equal("Stopped a.wmv", player.Text);
            video.Clear();
            Assert.Equal("", video.currentPlayedFile);

            // An upper-case extension must load the same way as a lower-case one.
            video.LoadVideo(Media("B.WMV", 2.5));
            Assert.Equal("B.WMV", video.currentPlayedFile);
            Assert.Equal(2, video.CurrentPlayFileLength);
        }

        [Fact]
        public void CaptureRecordsIntoThePreparedFile()
        {
            string file = Path.Combine(folder, "capture.wmv");
            Assert.True(video.SerchFilters());
            video.PrepareCapture(file);
            Assert.Equal(file, video.SaveFile);
            Assert.Equal("capture.wmv", video.CaptureVideoName);
            Assert.Equal(2, Ui.Answer(DialogResult.OK, () =>
            {
                video.BeginCaptureEvent(this, EventArgs.Empty);
                video.StopCaptureEvent(this, EventArgs.Empty);
            }));
            // Without a capture object, beginning and stopping write nothing to the prepared file.
            Assert.False(File.Exists(file));

            string events = "";
            video.VideoPlayerBeginCaptureEvent += (s, e) => events += "begin ";
            video.VideoPlayerStopCaptureEvent += (s, e) => events += "stop";
            // The capture is built from the first video and first audio input device that
            // SerchFilters found, so the machine needs at least one of each.
            video.capture = new Capture(video.Filterss.VideoInputDevices[0], video.Filterss.AudioInputDevices[0]);
            video.BeginCaptureEvent(this, EventArgs.Empty);
            Assert.True(File.Exists(file));
            video.StopCaptureEvent(this, EventArgs.Empty);
            // Each handler fires exactly once, with begin before stop.
            Assert.Equal("begin stop", events);

            video.StopCapture();
            // StopCapture releases the capture object and leaves the field null.
            Assert.Null(video.capture);
        }
    }
}
