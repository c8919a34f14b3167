// Server requests, login and PDF upload against the server stand-in, reached through http_proxy (read once a process: one fixture).
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Lanneza;
using UnityEngine;
using Xunit;

/// <summary>
/// The server process starts once for the whole test class with a config holding the key and user;
/// the constructor waits up to 30 s for its "listening on " line and puts the address that follows
/// into http_proxy.
/// </summary>
public class ServerFixture : IDisposable
{
	public const string Key = "SERVER_TEST_KEY_0123456789ABCDEFGH", Mail = "tester@mail.example", Pass = "Secret-1";
	public readonly string uploads = Directory.CreateTempSubdirectory ("uploads").FullName, conf = Path.GetTempFileName ();
	readonly StringBuilder output = new StringBuilder ();
	readonly Process server;

	/// <summary>
	/// The output handler runs on another thread, so reads and appends both take the lock.
	/// </summary>
	public string Out { get { lock (output) return output.ToString (); } }

	public ServerFixture ()
	{
		File.WriteAllText (conf, "key plan " + Key + "\nuser plan " + Mail + " " + Pass + " Test User\n");
		var psi = new ProcessStartInfo ("dotnet") { RedirectStandardOutput = true };
		foreach (string a in new[] { Path.Combine (AppContext.BaseDirectory, "Server.dll"), "--port", "0", "--uploads", uploads, "--config", conf })
			psi.ArgumentList.Add (a);
		server = Process.Start (psi);
		var ready = new TaskCompletionSource<string> ();
		server.OutputDataReceived += (s, e) => {
			lock (output) output.AppendLine (e.Data);
			// A null line means the output closed before the server reported an address, and it
			// fails the start at once instead of waiting 30 s.
			if (e.Data == null || e.Data.StartsWith ("listening on "))
				ready.TrySetResult (e.Data == null ? null : e.Data.Substring (13));
		};
		server.BeginOutputReadLine ();
		if (!ready.Task.Wait (30000) || ready.Task.Result == null)
			throw new Exception ("server did not start: " + Out);
		Environment.SetEnvironmentVariable ("http_proxy", ready.Task.Result);
	}

	/// <summary>
	/// The process is killed and waited for before its upload folder and config file are deleted.
	/// </summary>
	public void Dispose ()
	{
		server.Kill ();
		server.WaitForExit ();
		Directory.Delete (uploads, true);
		File.Delete (conf);
	}
}

public class ServerTests : SceneTest, IClassFixture<ServerFixture>
{
	readonly ServerFixture f;
	XmlDocument reply;
	string error;

	public ServerTests (ServerFixture f)
	{
		this.f = f;
		Build ();
	}

	/// <summary>
	/// Frames are run every 10 ms until the condition holds or 10 s pass; a timeout is not reported
	/// here, so the asserts after it fail instead.
	/// </summary>
	static void Run (Func<bool> done)
	{
		var watch = Stopwatch.StartNew ();
		while (!done () && watch.ElapsedMilliseconds < 10000) {
			Player.RunFrame ();
			Thread.Sleep (10);
		}
	}

	/// <summary>
	/// Both result fields are cleared first, so Run waits only for the reply or error of this
	/// request.
	/// </summary>
	void Send (string key, string password)
	{
		reply = null;
		error = null;
		var c = new SmartDBConn ();
		c.SetUp (key, r => reply = r, e => error = e);
		c.SetProject ("plan");
		c.SetAction ("login");
		c.AddData ("mail", ServerFixture.Mail);
		c.AddData ("password", password);
		c.Send (scene.pdfExporter);
		Run (() => reply != null || error != null);
	}

	[Fact]
	public void RequestReplyGoesToCallback ()
	{
		Send (ServerFixture.Key, ServerFixture.Pass);
		Assert.Null (error);
		Assert.Equal ("<data><name>Test User</name><mail>" + ServerFixture.Mail + "</mail></data>", reply.OuterXml);
		Assert.Contains ("plan login " + ServerFixture.Mail + ": ok", f.Out);
	}

	[Fact]
	public void PlainReplyAndFailedRequestGoToErrorCallback ()
	{
		// A request under another key gets an error back and a warning that the reply was not
		// encrypted.
		Send ("ANOTHER_KEY_0123456789ABCDEFGHIJKL", ServerFixture.Pass);
		Assert.Null (reply);
		Assert.Equal ("data does not decrypt with the project's key", error);
		Assert.Contains ("[Warning] Response from www wasn't encrypted!", log.ToString ());
		// A form value too large gives an error starting with the 500 status, and the connection
		// logs it as an error.
		Send (ServerFixture.Key, new string ('x', 3500000)); // past the server's form value limit
		Assert.Null (reply);
		Assert.StartsWith ("500", error);
		Assert.Contains ("[Error] Smart Database Connection got an error: 500", log.ToString ());
	}

	[Fact]
	public void Login ()
	{
		bool called = false;
		var user = new SmartUser (scene.pdfExporter, ServerFixture.Key, "plan");
		// A wrong password calls only the error callback and leaves the user logged out.
		user.Login (ServerFixture.Mail, "wrong", r => called = true, e => error = e);
		Run (() => error != null);
		Assert.Equal ("wrong password", error);
		Assert.False (user.LoggedIn || called);
		user.Login (ServerFixture.Mail, ServerFixture.Pass, r => called = true, e => error = e);
		Run (() => called);
		Assert.True (user.LoggedIn);
		Assert.Equal ("Test User", user.Name);
		Assert.Equal (ServerFixture.Mail, user.Mail);
	}

	[Fact]
	public void PdfExport ()
	{
		Screen.width = 320;
		Screen.height = 200;
		var p = scene.pdfExporter;
		var d = p.PDFContents;
		p.AddChild (d, p.AddChild (d, (XmlElement)d.AppendChild (d.CreateElement ("pdf")), "page"), "title", "Plan");
		QualitySettings.SetQualityLevel (1);
		// Shift+P raises the quality to the highest level for the capture and restores level 1
		// once GeneratePDF has been called.
		Input.SetKey (KeyCode.LeftShift, true);
		Input.PressKey (KeyCode.P);
		Player.RunFrame ();
		Assert.Equal (QualitySettings.names.Length - 1, QualitySettings.GetQualityLevel ());
		Run (() => log.ToString ().Contains ("GeneratePDF"));
		Assert.Equal (1, QualitySettings.GetQualityLevel ());
		// The upload folder must hold exactly one file, and its name is passed to GeneratePDF
		// together with the page XML.
		string file = Assert.Single (Directory.GetFiles (f.uploads));
		byte[] png = File.ReadAllBytes (file);
		Assert.Equal ("89504E470D0A1A0A0000000D4948445200000140000000C8", Convert.ToHexString (png, 0, 24));
		Assert.Contains ("Application.ExternalCall GeneratePDF(\"<pdf><page><title>Plan</title></page></pdf>\", \"" + Path.GetFileName (file) + "\")", log.ToString ());
	}
}
