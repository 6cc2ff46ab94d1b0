/*
 * One camera from Config.FromInput: FakeId is n in "cam.n.*" lines, Id the value of "cam.n.id".
 */
namespace Shared.Models.Video
{
    public class CameraConfig
    {
        public string Name { get; set; }

        public int Id { get; set; }

        public int FakeId { get; set; }

        public int Rights { get; set; }
    }
}
