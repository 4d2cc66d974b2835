/*
 * Defines three execution-side values, with Both as zero, the default.
 */
namespace WebGrabber
{
    public enum ExecuteSide
    {
        Both = 0,
        Douyin =1,
        Maoyan = 2
    }
}
