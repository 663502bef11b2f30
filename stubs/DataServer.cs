// Stand-in for the game's data server (JsonGetter.languageUrl and jsonUrl): a small HTTP file server
// on 127.0.0.1, on a free port, serving the files of one folder (GET and HEAD; 404 for anything
// missing or outside the folder). The host points the two URLs at BaseUrl. A request with ?v=N asks
// for data newer than version N: a JSON file whose "version" is not above N is answered with 204.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class DataServer : IDisposable
{
	readonly string folder;
	readonly TcpListener listener;

	public DataServer(string folder)
	{
		this.folder = Path.GetFullPath(folder);
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		Task.Run(AcceptLoop);
	}

	/// <summary>"http://127.0.0.1:&lt;port&gt;/"</summary>
	public string BaseUrl { get; private set; }

	async Task AcceptLoop()
	{
		while (true) {
			TcpClient client;
			try {
				client = await listener.AcceptTcpClientAsync();
			} catch (Exception) {
				return; // stopped
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream()) {
			try {
				stream.ReadTimeout = 5000;
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string requestLine = reader.ReadLine();
				if (requestLine == null) return;
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }

				string[] parts = requestLine.Split(' ');
				string method = parts[0];
				string target = parts.Length > 1 ? parts[1] : "/";
				uint known = 0;
				bool asked = false;
				int query = target.IndexOfAny(new[] { '?', '#' });
				if (query >= 0) {
					foreach (string pair in target.Substring(query + 1).Split('&'))
						if (pair.StartsWith("v=")) asked = uint.TryParse(pair.Substring(2), out known);
					target = target.Substring(0, query);
				}
				string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(target).TrimStart('/')));

				byte[] body;
				string status = "200 OK";
				string type = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json; charset=utf-8" : "application/octet-stream";
				if ((method == "GET" || method == "HEAD") && file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file)) {
					body = File.ReadAllBytes(file);
					if (asked && !IsNewer(body, known)) {
						status = "204 No Content";
						body = new byte[0];
					}
				} else {
					status = method == "GET" || method == "HEAD" ? "404 Not Found" : "405 Method Not Allowed";
					type = "text/plain";
					body = Encoding.ASCII.GetBytes(status);
				}
				string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				if (method != "HEAD") stream.Write(body, 0, body.Length);
			} catch (IOException) {
			}
		}
	}

	static bool IsNewer(byte[] json, uint known)
	{
		try {
			using (JsonDocument document = JsonDocument.Parse(json)) {
				JsonElement version;
				return !document.RootElement.TryGetProperty("version", out version) || version.GetUInt32() > known;
			}
		} catch (Exception) {
			return true;
		}
	}

	public void Dispose()
	{
		listener.Stop();
	}
}
