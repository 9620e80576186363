// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. Requests go through one shared
// HttpClient, or read file:// paths from disk; host names are mapped onto loopback stand-ins and
// no request may leave this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		// Host name -> "127.0.0.1:port": the loopback stand-in that answers for that host.
		public static Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		// No proxy and no redirects, so a request cannot be sent on to another machine.
		private static readonly HttpClient ms_Client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };

		private string m_sUrl;
		private byte[] m_vBytes;
		private string m_sError;
		private volatile bool m_bDone;
		private ManualResetEventSlim m_Finished = new ManualResetEventSlim(false);
		private AssetBundle m_AssetBundle;
		private CancellationTokenSource m_Cancel = new CancellationTokenSource();

		public WWW(string _Url) : this(_Url, null, null) { }
		public WWW(string _Url, WWWForm _Form) : this(_Url, _Form.data, _Form.headers) { }
		public WWW(string _Url, byte[] _PostData) : this(_Url, _PostData, null) { }

		// Starts the request at once; isDone turns true when it has finished.
		public WWW(string _Url, byte[] _PostData, Dictionary<string, string> _Headers)
		{
			m_sUrl = _Url;
			if (_Url != null && _Url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				ReadFile(_Url);
				return;
			}
			Uri coUri;
			string sError = MapUrl(_Url, out coUri);
			if (sError != null)
			{
				Finish(null, sError);
				return;
			}
			HttpRequestMessage coRequest = new HttpRequestMessage(_PostData != null ? HttpMethod.Post : HttpMethod.Get, coUri);
			if (_PostData != null)
				coRequest.Content = new ByteArrayContent(_PostData);
			if (_Headers != null)
				foreach (KeyValuePair<string, string> pHeader in _Headers)
				{
					if (pHeader.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && coRequest.Content != null)
						coRequest.Content.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
					else
						coRequest.Headers.TryAddWithoutValidation(pHeader.Key, pHeader.Value);
				}
			Task.Run(() => Fetch(coRequest));
		}

		// Rewrites a mapped host onto its loopback stand-in; any other host that is not loopback is
		// refused.
		private static string MapUrl(string _Url, out Uri _Uri)
		{
			if (!Uri.TryCreate(_Url, UriKind.Absolute, out _Uri) || (_Uri.Scheme != "http" && _Uri.Scheme != "https"))
				return "Malformed URL: " + _Url;
			string sTarget;
			if (HostMap.TryGetValue(_Uri.Host, out sTarget))
			{
				UriBuilder coBuilder = new UriBuilder(_Uri);
				int nColon = sTarget.LastIndexOf(':');
				coBuilder.Host = nColon > 0 ? sTarget.Substring(0, nColon) : sTarget;
				if (nColon > 0)
					coBuilder.Port = int.Parse(sTarget.Substring(nColon + 1));
				_Uri = coBuilder.Uri;
			}
			if (!_Uri.IsLoopback)
				return "Couldn't resolve host '" + _Uri.Host + "' (no request may leave this machine)";
			return null;
		}

		private async Task Fetch(HttpRequestMessage _Request)
		{
			try
			{
				using (HttpResponseMessage coResponse = await ms_Client.SendAsync(_Request, m_Cancel.Token))
				{
					byte[] vBytes = await coResponse.Content.ReadAsByteArrayAsync();
					Finish(vBytes, coResponse.IsSuccessStatusCode ? null : (int)coResponse.StatusCode + " " + coResponse.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				Finish(null, e is OperationCanceledException ? "Request aborted" : e.Message);
			}
			finally
			{
				_Request.Dispose();
			}
		}

		private void ReadFile(string _Url)
		{
			// file:///path and file:////path both name /path.
			string sPath = Uri.UnescapeDataString(_Url.Substring("file://".Length));
			if (Path.DirectorySeparatorChar == '/')
				sPath = "/" + sPath.TrimStart('/');
			else
				sPath = sPath.TrimStart('/');
			try
			{
				Finish(File.ReadAllBytes(sPath), null);
			}
			catch (Exception e)
			{
				Finish(null, "Couldn't open file " + sPath + ": " + e.Message);
			}
		}

		private void Finish(byte[] _Bytes, string _Error)
		{
			m_vBytes = _Bytes ?? new byte[0];
			m_sError = _Error;
			m_bDone = true;
			m_Finished.Set();
		}

		// For the driver: a coroutine waiting on a request resumes on the next frame, once the loopback
		// answer is in (frames are stepped faster than real time).
		internal bool WaitDone() { m_Finished.Wait(TimeSpan.FromSeconds(35)); return m_bDone; }

		public string url { get { return m_sUrl; } }
		public bool isDone { get { return m_bDone; } }
		public float progress { get { return m_bDone ? 1f : 0f; } }
		public string error { get { return m_bDone ? m_sError : null; } }
		public byte[] bytes { get { return m_bDone ? m_vBytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }

		public string text
		{
			get
			{
				if (!m_bDone)
					return "";
				string sText = Encoding.UTF8.GetString(m_vBytes);
				return sText.Length > 0 && sText[0] == '\uFEFF' ? sText.Substring(1) : sText;
			}
		}

		// A new texture decoded from the bytes on every read, as in Unity.
		public Texture2D texture
		{
			get
			{
				Texture2D coTexture = new Texture2D(2, 2);
				if (m_bDone)
					coTexture.LoadImage(m_vBytes);
				return coTexture;
			}
		}

		// The bundle the bytes name, read once.
		public AssetBundle assetBundle
		{
			get
			{
				if (m_AssetBundle == null && m_bDone && m_sError == null)
				{
					m_AssetBundle = AssetBundle.FromBytes(m_vBytes);
					if (m_AssetBundle == null)
						Debug.LogError("The asset bundle '" + m_sUrl + "' can't be loaded because it was not a valid bundle");
				}
				return m_AssetBundle;
			}
		}

		public void Dispose() { m_Cancel.Cancel(); }

		public static WWW LoadFromCacheOrDownload(string _Url, int _Version) { return new WWW(_Url); }

		public static string EscapeURL(string _Text) { return HttpUtility.UrlEncode(_Text, Encoding.UTF8); }
	}

	public sealed class WWWForm
	{
		private List<KeyValuePair<string, string>> m_vFields = new List<KeyValuePair<string, string>>();

		public void AddField(string _FieldName, string _Value) { m_vFields.Add(new KeyValuePair<string, string>(_FieldName, _Value ?? "")); }
		public void AddField(string _FieldName, int _Value) { AddField(_FieldName, _Value.ToString()); }

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> vHeaders = new Dictionary<string, string>();
				vHeaders["Content-Type"] = "application/x-www-form-urlencoded";
				return vHeaders;
			}
		}

		// The fields, url-encoded.
		public byte[] data
		{
			get
			{
				StringBuilder coText = new StringBuilder();
				foreach (KeyValuePair<string, string> pField in m_vFields)
				{
					if (coText.Length > 0)
						coText.Append('&');
					coText.Append(WWW.EscapeURL(pField.Key)).Append('=').Append(WWW.EscapeURL(pField.Value));
				}
				return Encoding.UTF8.GetBytes(coText.ToString());
			}
		}
	}
}
