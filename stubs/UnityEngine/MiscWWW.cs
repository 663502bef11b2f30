// Stand-in for UnityEngine.WWW: fetches a plain local path, a file:// URL or an http(s):// URL.
// The whole request runs inside the constructor, so isDone is true at once: the game busy-waits
// on isDone on the main thread, and a coroutine that yields the WWW resumes in the next frame.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IHostYield, IDisposable
	{
		private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		private readonly byte[] m_Bytes = new byte[0];

		public string url { get; private set; }
		public bool isDone { get; private set; }
		/// <summary>null on success; the reason otherwise.</summary>
		public string error { get; private set; }
		public byte[] bytes { get { return m_Bytes; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>A coroutine that yields this WWW waits while this is true.</summary>
		public bool keepWaiting { get { return !isDone; } }

		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public WWW(string url)
		{
			this.url = url;
			try {
				if (url == null)
					throw new ArgumentNullException("url");
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
					using (HttpResponseMessage response = s_Http.GetAsync(url).GetAwaiter().GetResult()) {
						if (response.IsSuccessStatusCode)
							m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else
							error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} else {
					string path = LocalPath(url);
					if (File.Exists(path))
						m_Bytes = File.ReadAllBytes(path);
					else
						error = "Couldn't open file " + path;
				}
			} catch (Exception e) {
				error = e is AggregateException && e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			isDone = true;
		}

		// "file:///abs" and "file:////abs" become "/abs" ("C:/abs" for a drive path); other strings are paths.
		internal static string LocalPath(string url)
		{
			if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				return url;
			string rest = url.Substring("file://".Length).TrimStart('/', '\\');
			if (rest.Length >= 2 && rest[1] == ':')
				return rest;
			return "/" + rest;
		}

		public void Dispose() { }
	}
}
