/*
 * Wraps one embedded Windows Media Player ActiveX control for playback and holds a DirectX capture
 * object for recording, all inside a Windows Forms user control. LoadVideo picks a type string
 * from the file extension, CreateVideoPlayer stops what is playing and sets the player's
 * visibility for that type, and then the URL is set and played. The field currentType is shared
 * state: DoStop, Clear, SetPosition and two property getters act only when it holds a matching
 * VIDEO_TYPE value. For capture, SerchFilters builds the device list and PrepareCapture stores the
 * target path. The public capture field must be assigned from outside before BeginCaptureEvent and
 * StopCaptureEvent start or stop it and raise their subscriber events, and ClearCapture disposes
 * it.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using CourseWare.Control.DirectX.Capture;
using CourseWare.EnumPackage;
using AxWMPLib;

namespace CourseWare.Control
{
    public class VideoPlay : System.Windows.Forms.UserControl
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Nothing in this control assigns it except ClearCapture, which sets it to null; null
        /// means no device, which BeginCaptureEvent and StopCaptureEvent report in a message box.
        /// </summary>
        public CourseWare.Control.DirectX.Capture.Capture capture;
        /// <summary>
        /// Null until SerchFilters succeeds; exposed through Filterss.
        /// </summary>
        public CourseWare.Control.DirectX.Capture.Filters filters;
        private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;        

        /// <summary>
        /// Target path set by PrepareCapture, handed to capture in BeginCaptureEvent when it is not
        /// cued, and read back by SaveFile and CaptureVideoName.
        /// </summary>
        private string saveFile = "";

        /// <summary>
        /// Null until the first CreateVideoPlayer call, so DoStop, Clear and SetPosition do nothing
        /// before any video is loaded.
        /// </summary>
        private string currentType;                      //当前播放的类型
        private string currentFile = "";//当前播放的文件
        public System.Windows.Forms.ToolTip toolTip1;
        public delegate void VideoPlayerBeginCaptureHandle(object sender, System.EventArgs e);
        /// <summary>
        /// Backing delegate for VideoPlayerBeginCaptureEvent; null while there are no subscribers,
        /// which is why it is checked before being invoked.
        /// </summary>
        private VideoPlayerBeginCaptureHandle beginCaptureHandler;
        public delegate void VideoPlayerStopCaptureHandle(object sender, System.EventArgs e);
        private VideoPlayerStopCaptureHandle stopCaptureHandler;

        private string positionString = "";
        public VideoPlay()
        {
            //InitializeComponent 调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components owns toolTip1, so the tooltip is released here; the base call then
                // disposes child controls such as the player.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoPlay));
            this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
            this.SuspendLayout();
            // 
            // axWindowsMediaPlayer1
            // 
            this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axWindowsMediaPlayer1.Enabled = true;
            this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
            this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
            this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
            this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(224, 232);
            this.axWindowsMediaPlayer1.TabIndex = 10;
            this.axWindowsMediaPlayer1.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 3000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // 
            // VideoPlay
            // 
            this.BackColor = System.Drawing.SystemColors.Highlight;
            this.Controls.Add(this.axWindowsMediaPlayer1);
            this.Name = "VideoPlay";
            this.Size = new System.Drawing.Size(224, 232);
            ((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// 装载视频文件
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadVideo(string fileName)
        {
            // A null name throws here, outside the try, so the caller sees the exception; a blank
            // or whitespace-only name returns without stopping playback or changing currentFile.
            if (fileName.Trim() == string.Empty)
            {
                return;
            }
            // Set before the try, so currentFile keeps the new name even when loading fails.
            currentFile = fileName;
            try
            {
                // Lowered, so "lesson.wmv" and "lesson.WMV" both give "wmv". A name with no extension
                // makes Remove throw, and the catch below shows that in a message box.
                string fileType = Path.GetExtension(fileName).Remove(0, 1).ToLower();
                // For example "clip.avi" gives "avi", which falls to the media type, and
                // "talk.WMV" gives "wmv".
                if (fileType == "wmv")
                {
                    CreateVideoPlayer(VIDEO_TYPE.WMVVIDEOTYPE);
                }
                else
                {
                    CreateVideoPlayer(VIDEO_TYPE.MEDIAVIDEOTYPE);
                }
                this.axWindowsMediaPlayer1.URL = fileName;
                this.axWindowsMediaPlayer1.Ctlcontrols.play();
                // The player is shown only after the URL and play calls have returned without
                // throwing.
                this.axWindowsMediaPlayer1.Visible = true;
            }
            catch (System.Exception error)
            {
                MessageBox.Show(error.Message.ToString());
            }
        }

        /// <summary>
        /// Calls DoStop while currentType still holds the old type, then sets visibility by
        /// transition, then stores the new type. From no type or SERIALTYPE, the media type shows
        /// the player docked to fill and WMV hides it. From WMV, switching to another type hides
        /// it. Passing the current type again only stops playback.
        /// </summary>
        public void CreateVideoPlayer(string videoType)
        {
            DoStop();
            if (currentType == VIDEO_TYPE.WMVVIDEOTYPE)
            {
                if (videoType != currentType)
                {
                    this.axWindowsMediaPlayer1.Visible = false;
                    if (videoType == VIDEO_TYPE.MEDIAVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = false;
                    }
                    this.axWindowsMediaPlayer1.Visible = false;
                }
            }
            else if (currentType == VIDEO_TYPE.MEDIAVIDEOTYPE)
            {
                if (videoType != currentType)
                {
                    if (videoType == VIDEO_TYPE.WMVVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = true;
                        this.axWindowsMediaPlayer1.Dock = DockStyle.Fill;
                        currentType = VIDEO_TYPE.SERIALTYPE;
                    }
                }
            }
            else if (currentType == VIDEO_TYPE.SERIALTYPE)
            {
                if (videoType != currentType)
                {
                    if (videoType == VIDEO_TYPE.MEDIAVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = true;
                        this.axWindowsMediaPlayer1.Dock = DockStyle.Fill;
                    }
                    else if (videoType == VIDEO_TYPE.WMVVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = false;
                    }
                }
            }
            else
            {
                if (videoType != currentType)
                {
                    if (videoType == VIDEO_TYPE.MEDIAVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = true;
                        this.axWindowsMediaPlayer1.Dock = DockStyle.Fill;
                    }
                    else if (videoType == VIDEO_TYPE.WMVVIDEOTYPE)
                    {
                        this.axWindowsMediaPlayer1.Visible = false;
                    }
                }
            }
            // This assignment runs last on every path, so currentType always ends equal to the
            // argument.
            currentType = videoType;
        }

        private void PlayRealType()
        {
        }

        /// <summary>
        /// Does nothing while currentType is null or SERIALTYPE.
        /// </summary>
        public void DoStop()
        {
            // WMV and other media play through the same player, so both are stopped here.
            if (currentType == VIDEO_TYPE.WMVVIDEOTYPE || currentType == VIDEO_TYPE.MEDIAVIDEOTYPE)
            {
                this.axWindowsMediaPlayer1.Ctlcontrols.stop();
            }
        }

        /// <summary>
        /// For WMV the current playlist is also emptied after stopping; for the media type playback
        /// is stopped and the playlist kept.
        /// </summary>
        public void Clear()
        {
            DoStop();
            if (currentType == VIDEO_TYPE.MEDIAVIDEOTYPE)
            {
                return;
            }
            else if (currentType == VIDEO_TYPE.WMVVIDEOTYPE)
            {
                this.axWindowsMediaPlayer1.currentPlaylist.clear();

            }
        }

        /// <summary>
        /// The value is in seconds, e.g. 90 seeks to 90.0; for any type other than WMV the call is
        /// silently ignored.
        /// </summary>
        public void SetPosition(int position)
        {
            if (currentType == VIDEO_TYPE.WMVVIDEOTYPE)
            {
                this.axWindowsMediaPlayer1.Ctlcontrols.currentPosition = Convert.ToDouble(position);
            }
        }
        /// <summary>
        /// Unlike SetPosition, this reads the player's position whatever currentType is.
        /// </summary>
        public double getPosition()
        {
           return this.axWindowsMediaPlayer1.Ctlcontrols.currentPosition;
        }
        /// <summary>
        /// Reads the loaded media's length in seconds with no type check, unlike
        /// CurrentPlayFileLength.
        /// </summary>
        public double getDuration()
        {
            return this.axWindowsMediaPlayer1.currentMedia.duration;
        }     

        public string currentPlayedFile
        {
            get
            {
                if (currentType == VIDEO_TYPE.WMVVIDEOTYPE)
                {
                    // Only the file name part of the source URL is returned, e.g. "C:\clips\a.wmv"
                    // gives "a.wmv"; for other types the result is empty.
                    return Path.GetFileName(this.axWindowsMediaPlayer1.currentMedia.sourceURL);
                }
                return "";
            }
        }

        /// <summary>
        /// 当前文件的时长（单位：秒）
        /// </summary>
        public int CurrentPlayFileLength
        {
            get
            {
                if (currentType == VIDEO_TYPE.WMVVIDEOTYPE)
                {
                    // The cast truncates, so a duration of 12.9 seconds reports 12.
                    return (int)axWindowsMediaPlayer1.currentMedia.duration;
                }
                return 0;
            }
        }

        /// <summary>
        /// 选择视频源信息
        /// </summary>
        public bool SerchFilters()
        {
            try
            {
                // Building the device list may throw; the error is shown and false returned so the
                // caller can skip capture setup.
                filters = new CourseWare.Control.DirectX.Capture.Filters();
                return true;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "捕捉视频", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
        }

        public void PrepareCapture(string saveFile)
        {
            // Switches the player to the media type through CreateVideoPlayer, which stops
            // playback first; the capture object itself is not touched here.
            CreateVideoPlayer(VIDEO_TYPE.MEDIAVIDEOTYPE);
            this.saveFile = saveFile;
        }

        /// <summary>
        /// 开始捕捉
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BeginCaptureEvent(object sender, System.EventArgs e)
        {
            if (capture == null)
            {
                MessageBox.Show("请添加视频设备", "捕捉视频", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            try
            {
                // A cued capture keeps the file name it already has, so saveFile only applies to a
                // capture that is not cued.
                if (!capture.Cued)
                {
                    //获取视频文件名称    
                    capture.Filename = saveFile;
                }
                //开始捕捉
                capture.Start();
                // Subscribers are raised only after Start returns without throwing, and they
                // receive the same sender and arguments.
                if (beginCaptureHandler != null)
                {
                    beginCaptureHandler(sender, e);
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show("捕捉视频异常" + ex.ToString(), "捕捉视频", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 捕捉结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void StopCaptureEvent(object sender, System.EventArgs e)
        {
            try
            {
                // A missing device is turned into an exception so it reaches the same message box
                // as a failing Stop.
                if (capture == null)
                {
                    throw new ApplicationException("没有添加设备");
                }
                //停止捕捉
                capture.Stop();
                if (stopCaptureHandler != null)
                {
                    stopCaptureHandler(sender, e);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("停止捕捉" + ex.ToString(), "捕捉视频", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// 停止捕捉
        /// </summary>
        public void StopCapture()
        {
            // Does not call capture.Stop; it only releases the capture object through
            // ClearCapture.
            ClearCapture();
        }

        /// <summary>
        /// 释放捕捉资源
        /// </summary>
        public void ClearCapture()
        {
            // The null check makes repeated calls harmless, and nulling the field makes a later
            // BeginCaptureEvent report that no device is present.
            if (capture != null)
            {
                capture.Dispose();
                capture = null;
            }
        }

        private void OnCaptureComplete(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 开始捕捉
        /// </summary>
        public event VideoPlayerBeginCaptureHandle VideoPlayerBeginCaptureEvent
        {
            // Reads the field, combines the new handler, and writes it with CompareExchange only
            // if the field still holds the value that was read; if another thread changed it in
            // between, the loop retries with the fresh value. Combining onto a null field gives
            // the handler alone.
            add
            {
                VideoPlayerBeginCaptureHandle _beginCaptureHandle = this.beginCaptureHandler;
                VideoPlayerBeginCaptureHandle tmp;
                do
                {
                    tmp = _beginCaptureHandle;
                    VideoPlayerBeginCaptureHandle newBeginCaptureHandle = (VideoPlayerBeginCaptureHandle)System.Delegate.Combine(tmp, value);
                    _beginCaptureHandle = System.Threading.Interlocked.CompareExchange<VideoPlayerBeginCaptureHandle>(ref this.beginCaptureHandler, newBeginCaptureHandle, tmp);
                }
                while (_beginCaptureHandle != tmp);
            }
            remove
            {
                VideoPlayerBeginCaptureHandle _beginCaptureHandle = this.beginCaptureHandler;
                VideoPlayerBeginCaptureHandle tmp;
                do
                {
                    tmp = _beginCaptureHandle;
                    // Delegate.Remove takes out the last matching entry; removing a handler that
                    // is not subscribed leaves the list unchanged, and removing the only one sets
                    // the field back to null.
                    VideoPlayerBeginCaptureHandle newBeginCaptureHandle = (VideoPlayerBeginCaptureHandle)System.Delegate.Remove(tmp, value);
                    _beginCaptureHandle = System.Threading.Interlocked.CompareExchange<VideoPlayerBeginCaptureHandle>(ref this.beginCaptureHandler, newBeginCaptureHandle, tmp);
                }
                while (_beginCaptureHandle != tmp);
            }
        }

        /// <summary>
        /// 停止捕捉
        /// </summary>
        public event VideoPlayerStopCaptureHandle VideoPlayerStopCaptureEvent
        {
            // Same compare-and-retry loop as the begin event, applied to stopCaptureHandler.
            add
            {
                VideoPlayerStopCaptureHandle _stopCaptureHandle = this.stopCaptureHandler;
                VideoPlayerStopCaptureHandle tmp;
                do
                {
                    tmp = _stopCaptureHandle;
                    VideoPlayerStopCaptureHandle newStopCaptureHandle = (VideoPlayerStopCaptureHandle)System.Delegate.Combine(tmp, value);
                    _stopCaptureHandle = System.Threading.Interlocked.CompareExchange<VideoPlayerStopCaptureHandle>(ref this.stopCaptureHandler, newStopCaptureHandle, tmp);
                }
                while (_stopCaptureHandle != tmp);
            }
            // Same lock-free removal as the begin event; after the last handler is removed,
            // StopCaptureEvent skips the invocation.
            remove
            {
                VideoPlayerStopCaptureHandle _stopCaptureHandle = this.stopCaptureHandler;
                VideoPlayerStopCaptureHandle tmp;
                do
                {
                    tmp = _stopCaptureHandle;
                    VideoPlayerStopCaptureHandle newStopCaptureHandle = (VideoPlayerStopCaptureHandle)System.Delegate.Remove(tmp, value);
                    _stopCaptureHandle = System.Threading.Interlocked.CompareExchange<VideoPlayerStopCaptureHandle>(ref this.stopCaptureHandler, newStopCaptureHandle, tmp);
                }
                while (_stopCaptureHandle != tmp);
            }
        }

        /// <summary>
        /// 视频播放控件
        /// </summary>
        public System.Windows.Forms.Panel PanelVideo
        {
            get
            {
                // Always null here; callers must not expect a panel.
                return null;
            }
        }

        /// <summary>
        /// 捕捉时间
        /// </summary>
        public string CurrentCaptureTime
        {
            get
            {
                // Always empty, whatever the capture state.
                return "";
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        public string SaveFile
        {
            get
            {
                //返回选择的保存文件
                return saveFile;
            }
        }

        /// <summary>
        /// 视频文件名称
        /// </summary>
        public string CaptureVideoName
        {
            // Depends only on the path stored by PrepareCapture and not on whether capture ran.
            get
            {
                //返回捕捉视频名称
                return System.IO.Path.GetFileName(saveFile);
            }
        }

        public CourseWare.Control.DirectX.Capture.Filters Filterss
        {
            get
            {
                // Null until SerchFilters has run successfully.
                return filters;
            }
        }

        public string GetSpanTime()
        {
            // Returns the player's own formatted position text, with no check on currentType.
            return this.axWindowsMediaPlayer1.Ctlcontrols.currentPositionString;
        }
    }
}
