/*
 * Locally stored row holding a single integer Width.
 */
namespace Shared.Models.Video
{
    public class WidthCameraModel : Entity
    {
        public int Width { get; set; }
    }
}
