// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through one shared HttpClient (file:// URLs read the file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// An HTTP request sent at construction on a background task; isDone turns true when the answer (or the failure) is in.
	/// A coroutine yielding it resumes then.
	/// </summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient _client = new HttpClient();

		private readonly string _url;
		private volatile bool _isDone;
		private byte[] _bytes = new byte[0];
		private string _error;
		private Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

		/// <summary>GETs the URL.</summary>
		public WWW(string url)
		{
			_url = url;
			Send(new HttpRequestMessage(HttpMethod.Get, url));
		}

		/// <summary>POSTs the form to the URL.</summary>
		public WWW(string url, WWWForm form)
		{
			_url = url;
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url) { Content = form.Content() };
			Send(request);
		}

		/// <summary>POSTs the bytes to the URL with the headers (GET when postData is null).</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
			}
			foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
			{
				if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
				{
					request.Content.Headers.Remove(header.Key);
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			Send(request);
		}

		/// <summary>A request for the URL (no cache here: it is fetched).</summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		private void Send(HttpRequestMessage request)
		{
			// A file:// URL reads the file, as the engine does.
			if (request.RequestUri.IsFile)
			{
				try
				{
					_bytes = File.ReadAllBytes(request.RequestUri.LocalPath);
				}
				catch (IOException e)
				{
					_error = e.Message;
				}
				_isDone = true;
				return;
			}
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await _client.SendAsync(request).ConfigureAwait(false))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
						{
							headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
						}
						headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
						_bytes = body;
						_responseHeaders = headers;
						if (!response.IsSuccessStatusCode)
						{
							_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
				catch (Exception e)
				{
					_error = e.InnerException?.Message ?? e.Message;
				}
				finally
				{
					request.Dispose();
					_isDone = true;
				}
			});
		}

		/// <summary>The URL asked.</summary>
		public string url
		{
			get { return _url; }
		}

		/// <summary>True once the answer or the failure is in.</summary>
		public bool isDone
		{
			get { return _isDone; }
		}

		/// <summary>0 until done, then 1.</summary>
		public float progress
		{
			get { return _isDone ? 1f : 0f; }
		}

		/// <summary>The failure ("404 Not Found", or the network error), or null.</summary>
		public string error
		{
			get { return _isDone ? _error : null; }
		}

		/// <summary>The body.</summary>
		public byte[] bytes
		{
			get { return _isDone ? _bytes : new byte[0]; }
		}

		/// <summary>The body as UTF-8 text.</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>The answer's headers, names in upper case, plus STATUS.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return _isDone ? _responseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>The bundle of the body.</summary>
		public AssetBundle assetBundle
		{
			get { return new AssetBundle(bytes); }
		}

		/// <summary>Nothing to free.</summary>
		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The fields and files of a form POST.
	/// </summary>
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		private readonly List<Tuple<string, byte[], string, string>> _files = new List<Tuple<string, byte[], string, string>>();

		/// <summary>Adds a text field.</summary>
		public void AddField(string fieldName, string value)
		{
			_fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		/// <summary>Adds a number field.</summary>
		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		/// <summary>Adds a file.</summary>
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			_files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		/// <summary>The body: url-encoded fields, or multipart when files were added.</summary>
		internal HttpContent Content()
		{
			if (_files.Count == 0)
			{
				return new FormUrlEncodedContent(_fields);
			}
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in _fields)
			{
				content.Add(new StringContent(field.Value), field.Key);
			}
			foreach (Tuple<string, byte[], string, string> file in _files)
			{
				ByteArrayContent part = new ByteArrayContent(file.Item2);
				part.Headers.TryAddWithoutValidation("Content-Type", file.Item4);
				content.Add(part, file.Item1, file.Item3);
			}
			return content;
		}
	}
}
