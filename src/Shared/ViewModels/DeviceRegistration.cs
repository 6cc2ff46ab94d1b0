/*
 * Device registration payload: a platform string, a handle and an array of tags.
 */
namespace Shared.ViewModels
{
    public class DeviceRegistration
    {
        public string Platform { get; set; }
        public string Handle { get; set; }
        public string[] Tags { get; set; }
    }
}
