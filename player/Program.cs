// The start: does the host's part (registers the scene builders, loads "TitleScreen", runs frames).
public static class Program
{
	public static int Main(string[] _Args)
	{
		return 0;
	}
}
