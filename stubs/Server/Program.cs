// Stands in for the project's web server (configurator-test.example): /general/ answers SmartDBConn's
// "login" action, /demo/pdf/upload.php stores PDFExporter's "render" upload. Listens on 127.0.0.1 only;
// the scripts reach it through http_proxy, so request targets arrive in absolute form and route by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Lanneza;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server
{
	static class Program
	{
		const string Usage = "usage: Server --port PORT --uploads DIR --config FILE\n"
			+ "  FILE lines: 'key <project> <key of 32+ chars>' and 'user <project> <mail> <password> <name>'; '#' starts a comment line";

		static readonly object encryptionLock = new object();
		static readonly Dictionary<string, string> keys = new Dictionary<string, string>();
		// project + "\n" + mail -> { password, name }
		static readonly Dictionary<string, string[]> users = new Dictionary<string, string[]>();

		static int Main(string[] args)
		{
			int port = -1;
			string uploads = null, config = null;
			bool badArgs = args.Length % 2 != 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--port": badArgs |= !int.TryParse(args[i + 1], out port); break;
					case "--uploads": uploads = args[i + 1]; break;
					case "--config": config = args[i + 1]; break;
					default: badArgs = true; break;
				}
			}
			string configError = badArgs || port < 0 || port > 65535 || uploads == null || config == null ? "" : LoadConfig(config);
			if (configError != null)
			{
				if (configError != "") Console.Error.WriteLine(configError);
				Console.Error.WriteLine(Usage);
				return 2;
			}
			Directory.CreateDirectory(uploads);

			WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, port));
			WebApplication app = builder.Build();
			app.MapPost("/general/", (Func<HttpContext, Task<string>>)General);
			app.MapPost("/demo/pdf/upload.php", (Func<HttpContext, Task<IResult>>)(context => Upload(context, uploads)));
			app.Start();
			Console.WriteLine("listening on " + app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First());
			app.WaitForShutdown();
			return 0;
		}

		static string LoadConfig(string file)
		{
			if (!File.Exists(file)) return "no config file " + file;
			string[] lines = File.ReadAllLines(file);
			for (int n = 0; n < lines.Length; n++)
			{
				string line = lines[n].Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] parts = line.Split((char[])null, 5, StringSplitOptions.RemoveEmptyEntries);
				if (parts[0] == "key" && parts.Length == 3 && parts[2].Length >= 32) keys[parts[1]] = parts[2];
				else if (parts[0] == "user" && parts.Length == 5) users[parts[1] + "\n" + parts[2]] = new string[] { parts[3], parts[4] };
				else return file + ":" + (n + 1) + ": not a valid 'key' or 'user' line";
			}
			return null;
		}

		static async Task<string> General(HttpContext context)
		{
			if (!context.Request.HasFormContentType) return Reply(null, "general: not a form", "expected a form");
			IFormCollection form = await context.Request.ReadFormAsync();
			string project = form["project"], action = form["action"], data = form["data"];
			string key;
			if (project == null || !keys.TryGetValue(project, out key)) return Reply(null, "general: unknown project " + project, "unknown project");

			XmlDocument request = new XmlDocument();
			request.XmlResolver = null;
			try
			{
				request.LoadXml(Crypt(key, data, true));
			}
			catch (Exception e)
			{
				// The client doesn't share our key, so it couldn't read an encrypted answer: answer plain.
				return Reply(null, project + " " + action + ": data does not decrypt (" + e.Message + ")", "data does not decrypt with the project's key");
			}
			if (action != "login") return Reply(key, project + " " + action + ": unknown action", "unknown action " + action);

			XmlElement mail = request.DocumentElement["mail"], password = request.DocumentElement["password"];
			string[] user;
			if (mail == null || !users.TryGetValue(project + "\n" + mail.InnerText, out user)) return Reply(key, project + " login: unknown user", "unknown user");
			if (password == null || password.InnerText != user[0]) return Reply(key, project + " login " + mail.InnerText + ": wrong password", "wrong password");

			XmlDocument reply = new XmlDocument();
			XmlElement root = reply.CreateElement("data");
			reply.AppendChild(root);
			root.AppendChild(reply.CreateElement("name")).InnerText = user[1];
			root.AppendChild(reply.CreateElement("mail")).InnerText = mail.InnerText;
			Console.WriteLine(project + " login " + mail.InnerText + ": ok");
			return Crypt(key, reply.OuterXml, false);
		}

		// Logs the line and answers <data><error>message</error></data>, encrypted when key isn't null.
		static string Reply(string key, string log, string message)
		{
			Console.WriteLine(log);
			XmlDocument reply = new XmlDocument();
			reply.AppendChild(reply.CreateElement("data")).AppendChild(reply.CreateElement("error")).InnerText = message;
			return key == null ? reply.OuterXml : Crypt(key, reply.OuterXml, false);
		}

		// Encryption keeps its key in static state.
		static string Crypt(string key, string text, bool decrypt)
		{
			lock (encryptionLock)
			{
				Encryption.SetKey(key);
				return decrypt ? Encryption.Decrypt(text) : Encryption.Encrypt(text);
			}
		}

		static async Task<IResult> Upload(HttpContext context, string folder)
		{
			IFormFile file = context.Request.HasFormContentType ? (await context.Request.ReadFormAsync()).Files["render"] : null;
			if (file == null) return Results.Text("expected a multipart form with the file field render", statusCode: 400);

			string name = Path.GetFileName(file.FileName);
			if (name.Trim('.').Length == 0) name = "render";
			string stem = Path.GetFileNameWithoutExtension(name), extension = Path.GetExtension(name);
			FileStream stream;
			for (int n = 1; ; n++)
			{
				try
				{
					stream = new FileStream(Path.Combine(folder, name), FileMode.CreateNew);
					break;
				}
				catch (IOException) when (File.Exists(Path.Combine(folder, name)))
				{
					name = stem + "-" + n + extension;
				}
			}
			using (stream) await file.CopyToAsync(stream);
			Console.WriteLine("upload " + name + ": " + file.Length + " bytes");
			return Results.Text(name);
		}
	}
}
