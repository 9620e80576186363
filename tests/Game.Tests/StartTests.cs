using UnityEngine;
using Xunit;

// The start (title screen into the main menu) and the main menu's jobs, through the player's
// builders and typed commands.
public class StartTests : GameTest
{
	[Fact]
	public void TitleLeadsToMainMenuWithServicesAndOverlayGone()
	{
		Program.Start(m_sDataPath);
		Program.Command("wait 1.2");
		Assert.Equal("TitleScreen", Application.loadedLevelName);
		Assert.InRange(Object.FindObjectOfType<GUITexture>().color.a, 0.49f, 0.5f);
		Program.Command("wait 5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.InRange(GameObject.Find("FromTitileScreen/Background").GetComponent<GUITexture>().color.a, 0.7f, 0.9f);
		Program.Command("wait 3");
		Assert.Null(GameObject.Find("FromTitileScreen"));
		Assert.Single(Object.FindObjectsOfType(typeof(IDInAppManagerAndroid_GoogleIAB)));
		Assert.Single(Object.FindObjectsOfType(typeof(BillingManager)));
		Assert.Single(Object.FindObjectsOfType(typeof(IDGameCenterWrapperAndroid)));
		Assert.Single(Object.FindObjectsOfType(typeof(IDCloudManagerAndroid)));
		Assert.True(IDInAppManager.singleton.IsShopReady());
	}

	[Fact]
	public void EscapeOnTitleQuits()
	{
		Program.Start(m_sDataPath);
		Program.Command("key Escape");
		Assert.True(Driver.QuitRequested);
	}

	[Fact]
	public void CreditsOpenScrollAndGoBack()
	{
		StartToMenu();
		Program.Command("tap BtnCredits");
		Program.Command("wait 1");
		Assert.True(Visible("Credits"));
		Assert.True(DialogManager.singleton.HasFocus("Credits"));
		Transform coScroll = GameObject.Find("Credits/Scroll").transform;
		float fY = coScroll.position.y;
		Program.Command("wait 1");
		Assert.InRange(coScroll.position.y - fY, 0.9f, 1.1f);
		Program.Command("down 640 200");
		float fDragged = coScroll.position.y;
		Program.Command("move 640 280");
		Assert.InRange(coScroll.position.y - fDragged, 1f, 1.2f);
		Program.Command("up");
		Program.Command("tap BtnBack");
		Program.Command("wait 1");
		Assert.False(Visible("Credits"));
		Assert.True(DialogManager.singleton.HasFocus("DialogMainMenu"));
		Program.Command("tap BtnCredits");
		Assert.InRange(coScroll.position.y, -5.2f, -4.8f);
		Program.Command("wait 1");
		Program.Command("key Escape");
		Program.Command("wait 1");
		Assert.False(Visible("Credits"));
	}

	[Fact]
	public void QuitConfirmNoKeepsMenuYesQuits()
	{
		StartToMenu();
		Program.Command("key Escape");
		Program.Command("wait 1");
		Assert.True(Visible("DialogConfirm"));
		Assert.True(GameObject.Find("DialogConfirm/TextQuitGame").activeSelf);
		Program.Command("tap NO");
		Program.Command("wait 1");
		Assert.False(Visible("DialogConfirm"));
		Assert.True(DialogManager.singleton.HasFocus("DialogMainMenu"));
		Assert.False(Driver.QuitRequested);

		PlayerPrefs.SetInt("Probe", 1);
		Program.Command("tap BtnExit");
		Program.Command("wait 1");
		Program.Command("tap YES");
		Assert.True(Driver.QuitRequested);
		Driver.Reset(m_sDataPath);
		Assert.Equal(1, PlayerPrefs.GetInt("Probe", 0));
	}

	[Fact]
	public void ModalConfirmTakesPressesOutsideIt()
	{
		StartToMenu();
		Program.Command("tap BtnExit");
		Program.Command("wait 1");
		Program.Command("tap BtnCredits");
		Program.Command("wait 1");
		Assert.False(Visible("Credits"));
		Assert.True(DialogManager.singleton.HasFocus("DialogConfirm"));
		Program.Command("key Escape");
		Program.Command("wait 1");
		Assert.False(Visible("DialogConfirm"));
		Assert.True(DialogManager.singleton.HasFocus("DialogMainMenu"));
	}
}
