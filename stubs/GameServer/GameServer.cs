// Stand-in for the game's server and its file host: a plain HTTP listener on 127.0.0.1 that answers
// NetTransporter's posts (form fields "data" and "hash"; actions "send_ggsalias" and "get_ggsalias")
// and serves the files of a folder (news, banners, avatars). The start and the tests run it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

public sealed class GameServer
{
	private static GameServer ms_Shared;
	private HttpListener m_Listener = new HttpListener();
	private string m_sFolder;

	// "127.0.0.1:port", for WWW.HostMap.
	public readonly string Address;
	// Player id -> alias, as sent with "send_ggsalias".
	public readonly Dictionary<string, string> Aliases = new Dictionary<string, string>();

	// The process's one server, started on a free port at first use; from now on it serves _Folder and
	// holds no aliases.
	public static GameServer Serve(string _Folder)
	{
		if (ms_Shared == null)
			ms_Shared = new GameServer();
		Directory.CreateDirectory(_Folder);
		lock (ms_Shared.Aliases)
		{
			ms_Shared.Aliases.Clear();
			ms_Shared.m_sFolder = Path.GetFullPath(_Folder);
		}
		return ms_Shared;
	}

	public string Folder { get { return m_sFolder; } }

	private GameServer()
	{
		TcpListener coProbe = new TcpListener(IPAddress.Loopback, 0);
		coProbe.Start();
		Address = "127.0.0.1:" + ((IPEndPoint)coProbe.LocalEndpoint).Port;
		coProbe.Stop();
		m_Listener.Prefixes.Add("http://" + Address + "/");
		m_Listener.Start();
		Task.Run(Listen);
	}

	private async Task Listen()
	{
		while (true)
		{
			HttpListenerContext coContext = await m_Listener.GetContextAsync();
			try
			{
				byte[] vBody = Answer(coContext.Request);
				coContext.Response.StatusCode = vBody != null ? 200 : 404;
				if (vBody != null)
					coContext.Response.OutputStream.Write(vBody, 0, vBody.Length);
			}
			catch (Exception e)
			{
				// A post whose data is not the JSON its action takes: the error is the answer's body.
				coContext.Response.StatusCode = 400;
				byte[] vError = Encoding.UTF8.GetBytes(e.Message);
				coContext.Response.OutputStream.Write(vError, 0, vError.Length);
			}
			coContext.Response.Close();
		}
	}

	// The body of the answer, or null when there is nothing at that path.
	private byte[] Answer(HttpListenerRequest _Request)
	{
		string sPath = Uri.UnescapeDataString(_Request.Url.AbsolutePath).TrimStart('/');
		lock (Aliases)
		{
			if (_Request.HttpMethod == "POST")
			{
				string sForm;
				using (StreamReader coReader = new StreamReader(_Request.InputStream, Encoding.UTF8))
					sForm = coReader.ReadToEnd();
				string sData = HttpUtility.ParseQueryString(sForm)["data"];
				return sData == null ? null : Post(sPath, JsonDocument.Parse(sData).RootElement);
			}
			// Only files inside the folder are served.
			string sFile = Path.GetFullPath(Path.Combine(m_sFolder, sPath));
			return sFile.StartsWith(m_sFolder + Path.DirectorySeparatorChar) && File.Exists(sFile) ? File.ReadAllBytes(sFile) : null;
		}
	}

	private byte[] Post(string _Action, JsonElement _Data)
	{
		switch (_Action)
		{
			case "send_ggsalias":
				Aliases[_Data.GetProperty("id").GetString()] = _Data.GetProperty("alias").GetString();
				return Encoding.UTF8.GetBytes("{\"result\":\"ok\"}");
			case "get_ggsalias":
				// Only the ids the server holds an alias for.
				Dictionary<string, string> vFound = new Dictionary<string, string>();
				foreach (JsonElement coId in _Data.EnumerateArray())
				{
					string sAlias;
					if (Aliases.TryGetValue(coId.GetString(), out sAlias))
						vFound[coId.GetString()] = sAlias;
				}
				return JsonSerializer.SerializeToUtf8Bytes(vFound);
		}
		return null;
	}
}
