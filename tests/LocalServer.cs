// Loopback HTTP server: serves a temporary folder ("/" gives index.html), counts requests per path.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>
/// An HTTP server on loopback with its own temporary folder and port for each instance.
/// </summary>
public sealed class LocalServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();
	public readonly string Root = Directory.CreateTempSubdirectory("local-server").FullName, BaseUrl;

	public LocalServer()
	{
		// Port 0 makes the system pick a free port. The probe is released so the HttpListener can
		// take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		// The request loop runs in the background until GetContextAsync throws, which happens once
		// the listener is closed.
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				// The path "/" serves index.html. Any other path resolves under Root with its
				// leading slash removed.
				string path = c.Request.Url.AbsolutePath, file = Path.Combine(Root, path == "/" ? "index.html" : path.TrimStart('/'));
				// Hits are keyed by the request path, so Count("/") counts requests for the index.
				hits.AddOrUpdate(path, 1, (_, n) => n + 1);
				if (File.Exists(file))
					c.Response.OutputStream.Write(File.ReadAllBytes(file));
				else
					c.Response.StatusCode = 404;
				c.Response.Close();
			}
		});
	}

	/// <summary>
	/// Takes bytes as they are or a string as UTF-8, and creates any subfolders first.
	/// </summary>
	public void Write(string path, object content)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Root, path)));
		File.WriteAllBytes(Path.Combine(Root, path), content as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)content));
	}

	public int Count(string path) => hits.TryGetValue(path, out int n) ? n : 0;

	public void Dispose()
	{
		// The listener closes first so the loop stops, then the folder is deleted.
		listener.Close();
		Directory.Delete(Root, true);
	}
}
