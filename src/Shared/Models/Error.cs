/*
 * Holds an error code and description, plus a second pair named FromAsp.
 */
namespace Shared.Models
{
    public class Error
	{
		public string ErrorCode { get; set; }
		public string ErrorDescription { get; set; }

		public string ErrorCodeFromAsp { get; set; }
		public string ErrorDescriptionFromAsp { get; set; }
	}
}
