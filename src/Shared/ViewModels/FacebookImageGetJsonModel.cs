/*
 * JSON shape of a picture reply: a Data object with URL, size and silhouette flag, all strings.
 */
namespace Shared.ViewModels
{
	public class FacebookImageGetJsonModel
	{
		public FacebookPictureJsonModel Data { get; set; }
	}

	public class FacebookPictureJsonModel
	{
		public string Url { get; set; }
		public string Width { get; set; }
		public string Height { get; set; }
		public string Is_silhouette { get; set; }
	}
}
