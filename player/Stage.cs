// The start's stage builder ("Game_music01", "Game_music02").
using UnityEngine;

public static partial class Scenes
{
	public static void Stage()
	{
		Build.OrthoCamera("MainCamera", "MainCamera", 0f);
	}
}
