// Stand-in for the game's profile server: an HttpListener on 127.0.0.1 that serves and saves profile files.
// Its rate page (/rate/) answers the link of the game's store page.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
	private readonly string root;
	private readonly object saveLock = new object();
	private HttpListener listener;
	private string baseUrl;

	public GameServer(string rootFolder)
	{
		root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(rootFolder));
	}

	/// <summary>Binds a free port and starts answering; returns the base URL.</summary>
	public string Start()
	{
		for (int attempt = 0; ; attempt++)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				l.Start();
			}
			catch (HttpListenerException) when (attempt < 10)
			{
				l.Close();
				continue;
			}
			listener = l;
			baseUrl = "http://127.0.0.1:" + port;
			Task.Run(() => Loop(l));
			return baseUrl;
		}
	}

	public void Stop()
	{
		HttpListener l = listener;
		listener = null;
		if (l != null)
			l.Close();
	}

	private async Task Loop(HttpListener l)
	{
		while (l.IsListening)
		{
			HttpListenerContext ctx;
			try
			{
				ctx = await l.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Handle(ctx));
		}
	}

	private void Handle(HttpListenerContext ctx)
	{
		int status = 200;
		byte[] body;
		try
		{
			NameValueCollection query = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
			string id = query["id"], mode = query["mode"];
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			if (mode == "PATH" && !string.IsNullOrEmpty(id))
				body = Text(Directory.Exists(Local(id)) ? baseUrl + "/files/" + id + "/"
					: File.Exists(Local(id + ".zip")) ? baseUrl + "/files/" + id + ".zip" : "-");
			else if (mode == "SAVE" && !string.IsNullOrEmpty(id) && ctx.Request.HttpMethod == "POST")
				body = Text(Save(id, ctx.Request));
			else if (path == "/rate/")
				body = Text("https://store.example/" + query["platform"] + "/" + query["game"]);
			else if (path.StartsWith("/files/") && File.Exists(Local(path.Substring(7))))
				body = File.ReadAllBytes(Local(path.Substring(7)));
			else
			{
				status = 404;
				body = Text("not found");
			}
		}
		catch (Exception ex)
		{
			status = 500;
			body = Text(ex.Message);
		}
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch (Exception)
		{
		}
	}

	private string Save(string id, HttpListenerRequest request)
	{
		string form;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			form = reader.ReadToEnd();
		NameValueCollection fields = HttpUtility.ParseQueryString(form);
		string folder = Local(id);
		lock (saveLock)
		{
			Directory.CreateDirectory(folder);
			foreach (string key in fields.AllKeys)
				if (key != null)
					File.WriteAllText(Local(id + "/user_" + key + ".txt"), fields[key]);
		}
		return "OK";
	}

	/// <summary>A path in the root folder.</summary>
	private string Local(string relative)
	{
		return Path.Combine(root, relative);
	}

	private static byte[] Text(string s) => Encoding.UTF8.GetBytes(s);
}
