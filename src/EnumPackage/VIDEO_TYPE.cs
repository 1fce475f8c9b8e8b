/*
 * String names for the three kinds of video playback: wmv, media and serial.
 */
namespace CourseWare.EnumPackage
{
    /// <summary>
    /// 视频播放类型
    /// </summary>
    public static class VIDEO_TYPE
    {
        public const string WMVVIDEOTYPE = "wmv";
        public const string MEDIAVIDEOTYPE = "media";
        public const string SERIALTYPE = "serial";
    }
}
