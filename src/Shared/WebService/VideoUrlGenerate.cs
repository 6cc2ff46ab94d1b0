/*
 * Builds HTTP URLs for a video server's config, live stream, still frames, archive playback and
 * archive interval queries, and fetches the config and interval list. Each Generate method fills a
 * positional template with Ip, Port, Version and the escaped credentials; action.do requests also
 * get a new random GUID as sessionid. Times are written in round-trip "O" format with every "0000"
 * run removed. GetConfig and GetListRecordsWithFilterOutOfRange download with WebClient and return
 * null on any failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using Shared.Models.Video;

namespace Shared.WebService
{
	public class VideoUrlGenerate
	{
		/// <summary>
		/// Each template is filled by string.Format through positional placeholders, so the
		/// argument order in the matching Generate call must line up with it; InterpolateJpeg alone
		/// puts cam.id at {2}, ahead of version.
		/// </summary>
		private string InterpolateConfig = "http://{0}:{1}/web2/secure/video/config.properties?version={2}&login={3}&password={4}";
		private string InterpolateVideo = "http://{0}:{1}/web2/secure/video/action.do?version={2}&sessionid={3}&video_in=CAM:{4}&imageWidth={5}&fps={6}&login={7}&password={8}";
		private string InterpolateJpeg = "http://{0}:{1}/web2/secure/video/image.jpg?cam.id={2}&version={3}&login={4}&password={5}&imageWidth={6}";
        private string InterpolateJpegFromArchive = "http://{0}:{1}/web2/secure/video/action.do?version={2}&sessionid={3}&video_in=CAM:{4}&command=arc.frame&time={5}&login={6}&password={7}&imageWidth={8}";        
        private string InterpolateVideoFromArchive = "http://{0}:{1}/web2/secure/video/action.do?version={2}&sessionid={3}&video_in=CAM:{4}&command=arc.play&time_from={5}&login={6}&password={7}&imageWidth={8}&fps={9}";	
		private string InterpolateVideoFromToArchive = "http://{0}:{1}/web2/secure/video/action.do?version={2}&sessionid={3}&video_in=CAM:{4}&command=arc.play&time_from={5}&time_to={6}&login={7}&password={8}&imageWidth={9}&fps={10}";	
		/// <summary>
		/// Asks for archive intervals between two times; the answer is read as Records XML.
		/// </summary>
		private string InterpolateListRecordOutOfRange = "http://{0}:{1}/web2/secure/video/action.do?version={2}&sessionid={3}&video_in=CAM:{4}&command=arc.intervals&time_from={5}&time_to={6}&login={7}&password={8}";

		public string Login { get; set; } = "demo-user";
		public string Password { get; set; } = "<password>";
		public string Version { get; set; } = "4.10.0.0";
		public string Ip { get; set; } = "203.0.113.10";
		public string Port { get; set; } = "81";
		public int SplitThreshold { get; set; } = 1000;

		/// <summary>
		/// Escaped on every read so characters such as &amp;, = or spaces in credentials can't
		/// split the query; Ip, Port and Version go in unescaped.
		/// </summary>
		private string EscapedLogin => Uri.EscapeDataString(Login);
		private string EscapedPassword => Uri.EscapeDataString(Password);

		public VideoUrlGenerate()
		{

		}

		/// <summary>
		/// Sets only the credentials; address, port and version keep their initial values.
		/// </summary>
		public VideoUrlGenerate(string login, string password)
		{
			Login = login;
			Password = password;
		}

        public string GenerateConfigString()
		{
			return string.Format(InterpolateConfig, Ip, Port, Version, EscapedLogin, EscapedPassword);
		}

		public string GenerateVideoString(int cameraId, int width = 360, int fps = 24)
		{
            // A URL listed by DataClient.GetListURLFromVideo takes precedence. The first entry
            // containing "CAM:<cameraId>" is used after "amp;" is deleted, turning "&amp;" into
            // "&", and width and fps are then not applied. A null list, no match or an empty
            // result falls back to the template with a fresh GUID.
            var url = DataClient.GetListURLFromVideo(ErrAction);

            var result = url?.FirstOrDefault(t => t.Contains($"CAM:{cameraId}"))?.Replace("amp;", "");

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return string.Format(InterpolateVideo, Ip, Port, Version, Guid.NewGuid(), cameraId, width, fps, EscapedLogin, EscapedPassword);
		}

        /// <summary>
        /// Error callback handed to GetListURLFromVideo; it writes the title and message to the
        /// console.
        /// </summary>
        private void ErrAction(string title, string message)
        {
            Console.WriteLine($"Произошла ошибка при запросе {title} {message}");
        }

        public string GenerateVideoStringFromArchive(FilterCameraModel filter, int cameraId, int width = 360, int fps = 24)
		{
			// Only filter.Start is used. The "O" time has a seven-digit fraction; deleting "0000"
			// shortens, for example, ".1230000" to ".123".
			return string.Format(InterpolateVideoFromArchive, Ip, Port, Version, Guid.NewGuid(), cameraId, filter.Start.ToString("O").Replace("0000", ""), EscapedLogin, EscapedPassword, width, fps);
		}

		public string GenerateVideoStringFromToArchive(DateTime start, DateTime end, int cameraId, int width = 360, int fps = 24)
		{
			// Plays the archive from start to end, both times formatted as in the method above.
			return string.Format(InterpolateVideoFromToArchive, Ip, Port, Version, Guid.NewGuid(), cameraId, start.ToString("O").Replace("0000", ""), end.ToString("O").Replace("0000", ""), EscapedLogin, EscapedPassword, width, fps);
		}

		public string GenerateJpegUrl(int cameraId, int width = 640)
		{
			// Live still frame; the arguments follow this template's cam.id-before-version order.
			return string.Format(InterpolateJpeg, Ip, Port, cameraId, Version, EscapedLogin, EscapedPassword, width);
		}

		public string GenerateJpegUrlWithFilter(FilterCameraModel filter, int cameraId, int width = 640)
		{
			// Archive frame at filter.Start; GenerateJpegUrlWithDateStart builds the same URL from
			// a bare time.
			return string.Format(InterpolateJpegFromArchive, Ip, Port, Version, Guid.NewGuid(), cameraId, filter.Start.ToString("O").Replace("0000", ""), EscapedLogin, EscapedPassword, width);
		}

        public string GenerateJpegUrlWithDateStart(DateTime dateStart, int cameraId, int width = 640)
        {
            return string.Format(InterpolateJpegFromArchive, Ip, Port, Version, Guid.NewGuid(), cameraId, dateStart.ToString("O").Replace("0000", ""), EscapedLogin, EscapedPassword, width);
        }


		public string RequestListRecordsWithFilterOutOfRange(int cameraId, DateTime timeFrom, DateTime timeTo)
		{
			// Only builds the URL; GetListRecordsWithFilterOutOfRange below fetches and parses it.
			return string.Format(InterpolateListRecordOutOfRange, Ip, Port, Version, Guid.NewGuid(), cameraId, timeFrom.ToString("O").Replace("0000", ""), timeTo.ToString("O").Replace("0000", ""), EscapedLogin, EscapedPassword);
		}

		public Records GetListRecordsWithFilterOutOfRange(int cameraId, DateTime timeFrom, DateTime timeTo)
		{
			var uri = RequestListRecordsWithFilterOutOfRange(cameraId, timeFrom, timeTo);

			// Logs the URL with the escaped password shown as "***"; the empty check matters
			// because string.Replace throws on an empty search string.
			Console.WriteLine(string.IsNullOrEmpty(Password) ? uri : uri.Replace(EscapedPassword, "***"));

			using var webClient = new WebClient();

		    string stringXml;
		    try
		    {
		        // A download failure returns null, as does a parse failure, so callers get the
		        // same result for both.
		        stringXml = webClient.DownloadString(uri);
		    }
		    catch (Exception)
		    {
		        return null;
		    }

		    var xmlSerializer = new XmlSerializer(typeof(Records));

		    using (TextReader reader = new StringReader(stringXml))
		    {
		        try
		        {
		            // A document with a DTD throws here and gives null; with no resolver, no
		            // external resources are fetched.
		            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
		            return (Records)xmlSerializer.Deserialize(XmlReader.Create(reader, settings));
		        }
		        catch (Exception)
		        {
		            return null;
		        }
		    }
        }

        public Config GetConfig()
		{
		    try
		    {
		        // Any failure in building, downloading or parsing gives null, and Config.FromInput
		        // can return null itself.
		        string urlForConfig = GenerateConfigString();
		        using var webClient = new WebClient();
		        var result = webClient.DownloadString(urlForConfig);

		        return Config.FromInput(result);
		    }
		    catch (Exception)
		    {
				return null;
			}
		}
	}
}
