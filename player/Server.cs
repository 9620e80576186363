// The start's game server: the loopback stand-in answers for the game's host name and serves the news
// (version, texture, link), a stage banner texture and the local player's avatar.
using System.IO;
using Prime31;
using UnityEngine;

public static class Server
{
	public const string HOST = "game-server.example";
	public const string URL = "http://" + HOST + "/";

	// Serves _Folder, writing the files it lacks.
	public static GameServer Start(string _Folder)
	{
		GameServer coServer = GameServer.Serve(_Folder);
		WWW.HostMap[HOST] = coServer.Address;
		PlayGameServicesStandIn.AvatarUrlBase = URL + "avatars/";
		Write(_Folder, "news/version.txt", System.Text.Encoding.UTF8.GetBytes("1"));
		Write(_Folder, "news/link.txt", System.Text.Encoding.UTF8.GetBytes(URL + "news/"));
		Write(_Folder, "news/news.png", Png(64, 32));
		Write(_Folder, "banners/banner0.png", Png(64, 16));
		Write(_Folder, "avatars/" + PlayGameServicesStandIn.PlayerId + ".jpg", Png(128, 128));
		return coServer;
	}

	private static void Write(string _Folder, string _Name, byte[] _Bytes)
	{
		string sFile = Path.Combine(_Folder, _Name);
		Directory.CreateDirectory(Path.GetDirectoryName(sFile));
		if (!File.Exists(sFile))
			File.WriteAllBytes(sFile, _Bytes);
	}

	// A PNG of noise (over 1000 bytes from 16x16 up, as a downloaded banner must be).
	public static byte[] Png(int _Width, int _Height)
	{
		Texture2D coTexture = new Texture2D(_Width, _Height);
		Color[] vPixels = new Color[_Width * _Height];
		System.Random coRandom = new System.Random(_Width * _Height);
		for (int i = 0; i < vPixels.Length; i++)
			vPixels[i] = new Color((float)coRandom.NextDouble(), (float)coRandom.NextDouble(), (float)coRandom.NextDouble(), 1f);
		coTexture.SetPixels(vPixels);
		return coTexture.EncodeToPNG();
	}
}
