/*
 * Names three outcome values, Success, NotInternet and TokenExpired, numbered from zero.
 */
using Android.Widget;

namespace DalleVia.Helpers
{
	public enum ServerAnswer
	{
		Success,
		NotInternet,
		TokenExpired
	}
}
