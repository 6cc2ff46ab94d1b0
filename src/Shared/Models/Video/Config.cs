/*
 * Parses a plain-text video-server config of key=value lines into settings and a camera list.
 * FromInput splits the text into lines and sends general lines through the Properties table, whose
 * setters write into the new instance. It then builds a CameraConfig for each "cam.n.id=" line and
 * fills its name and rights from the matching "cam.n.*" lines. Any parse error makes the whole
 * result null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shared.Models.Video
{
    public class Config
	{
		public int CameraCount { get; set; }
	    public List<CameraConfig> CameraConfig { get; set; } = new List<CameraConfig>();
	    public int Port { get; set; } = 81;
		public bool PasswordEnable { get; set; }
	    public bool PasswordInvalid { get; set; }

		/// <summary>
		/// Private, so instances come only from FromInput.
		/// </summary>
		private Config()
		{
			
		}

		public static Config FromInput(string input)
		{
		    try
		    {
                // Splitting on both CR and LF with empty entries dropped handles LF and CRLF text
                // alike.
                string[] configs = input.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                // cam.count starts with "cam." but is a global setting, so it is sent to the
                // general list instead.
                var cameraProperties =
                    configs.Where(w => w.StartsWith("cam.") && !w.StartsWith("cam.count")).ToList();

                var properties = configs.Where(w => !w.StartsWith("cam.") || w.StartsWith("cam.count")).ToList();

                var config = new Config();
                // Properties is rebuilt on each access with setters bound to config. For each key,
                // the first line starting with it supplies the value; keys with no line keep their
                // defaults.
                config.Properties.ForEach(w =>
                {
                    var propValue = properties.FirstOrDefault(c => c.StartsWith(w.Name));

                    if (propValue != null)
                    {
                        // Example: "port=8080" loses "port=" and every "#" to give "8080", which
                        // int.Parse stores in Port.
                        w.Action?.Invoke(propValue.Replace(w.Name + "=", "").Replace("#", ""));
                    }
                });


                // Example: "cam.2.id=17" becomes "2.id=17"; the first dot at index 1 gives FakeId
                // 2, and the text after "=" gives Id 17.
                var cameraConfig = cameraProperties.Where(w => w.Contains(".id="))
                    .Select(w =>
                    {
                        var idLine = w.Replace("cam.", "");
                        var dotIndex = idLine.IndexOf('.');
                        var fakeId = int.Parse(idLine.Substring(0, dotIndex));
                        var equalsIndex = idLine.IndexOf('=');
                        var idValue = int.Parse(idLine.Substring(equalsIndex + 1));

                        return new CameraConfig
                        {
                            FakeId = fakeId,
                            Id = idValue
                        };
                    }).ToList();


                // Name and rights come from lines holding "cam.<FakeId>.name=" or
                // "cam.<FakeId>.rights="; a missing line leaves Name null or Rights 0.
                cameraConfig.ForEach(w =>
                {
                    var nameStr = "cam." + w.FakeId + ".name=";
                    var nameLine = cameraProperties.FirstOrDefault(c => c.Contains(nameStr));
                    if (nameLine != null)
                    {
                        w.Name = nameLine.Substring(nameStr.Length);
                    }

                    var rightsStr = "cam." + w.FakeId + ".rights=";
                    var rightsLine = cameraProperties.FirstOrDefault(c => c.Contains(rightsStr));
                    if (rightsLine != null)
                    {
                        w.Rights = int.Parse(rightsLine.Substring(rightsStr.Length));
                    }
                });

                config.CameraConfig = cameraConfig;

                return config;
            }
		    catch (Exception)
		    {
		        return null;
		    }
		}

		private List<Property> Properties =>
			new List<Property>
			{
				new Property("port", input=>
				{
					Port = int.Parse(input);
					
				}),
                new Property("password.enabled", input=>
				{
					PasswordEnable = bool.Parse(input);
				}),
                 new Property("password.invalid", input=>
                 {
                     PasswordInvalid = bool.Parse(input);
                 }),
                new Property("cam.count",input=> CameraCount = int.Parse(input))
			};

		private class Property
		{
			public string Name { get;  }
			public Action<string> Action { get;}

			public Property(string name, Action<string> action)
			{
				Name = name;
				Action = action;
			}
		}
	}
}
