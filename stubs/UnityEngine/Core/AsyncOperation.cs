// Stand-in for Unity's AsyncOperation (a scene loading in the background) and the legacy WWW download,
// which makes a real HTTP request through the proxy that the environment variable HTTP_PROXY names, read at
// each request (HTTP_PROXY=http://127.0.0.1:8080 sends it to a server on this machine); unset, the usual
// proxy settings apply.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;

		internal void Complete()
		{
			progress = 1f;
			isDone = true;
			completed?.Invoke(this);
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly Task<byte[]> request;

		public WWW(string url)
		{
			request = Fetch(url);
		}

		async Task<byte[]> Fetch(string address)
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = proxy == null ? null : new WebProxy(proxy) }) { Timeout = TimeSpan.FromSeconds(30) };
			try
			{
				return await client.GetByteArrayAsync(address).ConfigureAwait(false);
			}
			catch (Exception)
			{
				return new byte[0];
			}
		}

		public bool isDone
		{
			get { return request.IsCompleted; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public byte[] bytes
		{
			get { return request.Result; }
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(bytes); }
		}

		public void Dispose()
		{
		}
	}
}
