// Stand-in control for Prime31's Play Game Services: the local player, the avatar base URL and the folder of the kept data.
namespace Prime31
{
	public static class PlayGameServicesStandIn
	{
		public static string PlayerId = "local_player";
		public static string PlayerName = "Player";
		public static string AvatarUrlBase = "http://127.0.0.1/avatars/";
		// Null means Path.Combine(Application.persistentDataPath, "gpg").
		public static string Folder;

		// Signs out (no event) and puts the settings back to their defaults; the files stay.
		public static void Reset()
		{
			PlayGameServices.SignOutQuietly();
			PlayerId = "local_player";
			PlayerName = "Player";
			AvatarUrlBase = "http://127.0.0.1/avatars/";
			Folder = null;
		}
	}
}
