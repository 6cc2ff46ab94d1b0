/*
 * Plain camera entry holding a numeric id and a display name, both set through the constructor.
 */
namespace Shared.Models.Video
{
    public class CameraModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public CameraModel(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
