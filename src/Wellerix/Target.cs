/*
 * Serializable record of one target: its picture and video, plus an offset and a scale along each
 * axis.
 */
namespace Wellerix
{
    [System.Serializable]
    public class Target
    {
        public string target_image;
        public string target_video;
        public float target_offset_x;
        public float target_offset_y;
        public float target_offset_z;
        public float target_scale_x;
        public float target_scale_y;
        public float target_scale_z;
    }
}
