// Stand-in for the Unity engine (UnityEngine): WWW downloads and form posts over real HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	/// <summary>The request runs at once; the result shows (isDone) at the start of the next frame, which waits for it.</summary>
	public sealed class WWW
	{
		private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		internal static readonly List<WWW> pending = new List<WWW>();
		private readonly Task<(byte[], string)> task;
		private byte[] data;
		private string err;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			task = Task.Run(() => Fetch(url, form));
			pending.Add(this);
		}

		public bool isDone { get; private set; }

		public string error => err;

		public byte[] bytes => data ?? Array.Empty<byte>();

		public string text => data == null ? "" : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');

		private static async Task<(byte[], string)> Fetch(string url, WWWForm form)
		{
			try
			{
				using HttpResponseMessage r = form == null ? await http.GetAsync(url).ConfigureAwait(false)
					: await http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
				byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (body, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception ex)
			{
				return (null, ex.Message);
			}
		}

		/// <summary>Waits (30 s at most in all) for every request started so far and publishes the results.</summary>
		internal static void Settle()
		{
			DateTime end = DateTime.UtcNow.AddSeconds(30);
			foreach (WWW w in pending.ToArray())
			{
				TimeSpan left = end - DateTime.UtcNow;
				if (left > TimeSpan.Zero && w.task.Wait(left))
					(w.data, w.err) = w.task.Result;
				else
					w.err = "Request timed out";
				w.isDone = true;
			}
			pending.Clear();
		}
	}
}
