/*
 * Appends URL-encoded name=value pairs to a StringBuilder; the sequence overload repeats the name
 * once per value, so "id" with "1" and "2" gives "id=1&id=2".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Shared.WebService
{
    public static class WSRequestEncode
    {
        public static void AddParametr(StringBuilder builder, string name, IEnumerable<string> values)
        {
            if (values == null) return;
            foreach (var item in values)
            {
                AddParametr(builder, name, item);
            }
        }

        public static void AddParametr(StringBuilder builder, string name, string value)
        {
            // "&" is added whenever the builder already has text, so pass an empty builder or one
            // holding only earlier pairs; the name goes in unencoded.
            if (builder.Length != 0) builder.Append("&");
            builder.Append(name);
            builder.Append("=");
            // Encoded with HttpUtility.UrlEncode, so "a b&c" becomes "a+b%26c".
            builder.Append(
                HttpUtility.UrlEncode(value));
        }
    }
}
