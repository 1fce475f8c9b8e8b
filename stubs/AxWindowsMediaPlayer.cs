// Stand-in for the Windows Media Player ActiveX control (AxWMPLib), a renderer that no registry
// serves and that Mono cannot host. It keeps what it is told (the URL, the position, playing or
// stopped), draws the current file's name where the picture would be, and reads the length of
// the file through Debian's mediainfo.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : System.Windows.Forms.Control, ISupportInitialize
    {
        private string url = "";

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new PlayerControls(this);
            currentPlaylist = new PlayerPlaylist(this);
            currentMedia = new PlayerMedia("", 0);
        }

        public AxHost.State OcxState { get; set; }
        public PlayerControls Ctlcontrols { get; }
        public PlayerPlaylist currentPlaylist { get; }
        public PlayerMedia currentMedia { get; private set; }

        public string URL
        {
            get { return url; }
            set
            {
                url = value ?? "";
                currentMedia = new PlayerMedia(url, url == "" ? 0 : ReadDuration(url));
                // Setting URL leaves the player stopped at position 0, unlike Windows Media
                // Player, which with its default autoStart begins playing the new URL.
                Ctlcontrols.currentPosition = 0;
                Show("Stopped");
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        internal void Show(string state)
        {
            Text = url == "" ? "" : state + " " + Path.GetFileName(url);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
        }

        // mediainfo prints the length in milliseconds; a file it cannot read gives 0.
        private static double ReadDuration(string file)
        {
            try
            {
                var start = new ProcessStartInfo("mediainfo", "--Inform=General;%Duration% \"" + file.Replace('\\', '/') + "\"");
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                using (Process process = Process.Start(start))
                {
                    string output = process.StandardOutput.ReadToEnd().Trim();
                    process.WaitForExit();
                    double milliseconds;
                    return double.TryParse(output, NumberStyles.Float, CultureInfo.InvariantCulture, out milliseconds) ? milliseconds / 1000 : 0;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return 0;
            }
        }
    }

    public class PlayerControls
    {
        private readonly AxWindowsMediaPlayer player;
        internal PlayerControls(AxWindowsMediaPlayer player) { this.player = player; }

        public double currentPosition { get; set; }

        public string currentPositionString
        {
            get { return string.Format("{0:00}:{1:00}", (int)currentPosition / 60, (int)currentPosition % 60); }
        }

        /// <summary>
        /// play and stop only change the shown text, and currentPosition never advances, unlike the
        /// real control, where playing moves the position.
        /// </summary>
        public void play() { player.Show("Playing"); }
        public void stop() { player.Show("Stopped"); }
    }

    public class PlayerPlaylist
    {
        private readonly AxWindowsMediaPlayer player;
        internal PlayerPlaylist(AxWindowsMediaPlayer player) { this.player = player; }

        public void clear() { player.URL = ""; }
    }

    public class PlayerMedia
    {
        internal PlayerMedia(string sourceURL, double duration)
        {
            this.sourceURL = sourceURL;
            this.duration = duration;
        }

        public string sourceURL { get; }
        public double duration { get; }
    }
}
