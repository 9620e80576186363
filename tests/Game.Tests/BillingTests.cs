/*
 * Drives in-app purchases end to end. Most tests start the game to the main menu, set what
 * GoogleIABStandIn answers for a product (paid, owned or a price), then tap and wait through
 * Program.Command. They then check BillingManager's unlock flag, the secure saved prefs, the
 * donate button and the log. One test instead rebuilds only the BillingManager on a reset scene to
 * check the first-run unlock rule, and the last follows the donated look across restarts and a
 * shift of the saved time.
 */
using System;
using UnityEngine;
using Xunit;

// In-app purchases from the main menu through the billing stand-in, which answers unpaid unless a test pays.
public class BillingTests : GameTest
{
	/// <summary>
	/// Store-side product ID; the game reports and prices the same product as "UnlockSecondStage".
	/// </summary>
	private const string SKU = "unlock_second_stage";

	private static bool Unlocked { get { return BillingManager.singleton.IAPUnlockedSecondStage; } }
	private static Transform Donate { get { return UnityEngine.Object.FindObjectOfType<DialogMainMenu>()._BtnDonate; } }
	/// <summary>
	/// True if any captured log line contains the text, so a prefix or fragment is enough.
	/// </summary>
	private static bool Logged(string _Line) { return Driver.Log.Exists(s => s.Contains(_Line)); }

	[Fact]
	public void UnpaidStage2PurchaseFailsAndStaysLocked()
	{
		StartToMenu();
		string sFailed = null;
		Action<string, string> EvFailed = (p, e) => sFailed = p;
		IDInAppManager.EventPurchaseFailed += EvFailed;
		try
		{
			Program.Command("tap ButtonStage2");
			// The donate button's first child is shown while the purchase is pending and is hidden
			// again after the failure.
			Assert.True(Donate.GetChild(0).gameObject.activeSelf);
			Program.Command("wait 2");
		}
		finally { IDInAppManager.EventPurchaseFailed -= EvFailed; }
		Assert.True(Logged("[GoogleIAB] Purchase failed: Unable to buy item"));
		// The failure event's first argument is the game's product name, not the store ID.
		Assert.Equal("UnlockSecondStage", sFailed);
		Assert.False(Donate.GetChild(0).gameObject.activeSelf);
		Assert.False(Unlocked);
		Assert.Equal(0, PlayerPrefsWrapper.GetIntSecure("IAP_SecondStageUnlocked", 0));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PaidStage2UnlocksLoadsStageAndPersists()
	{
		StartToMenu();
		// Paid before the tap, so this purchase succeeds.
		GoogleIABStandIn.MarkPaid(SKU);
		Program.Command("tap ButtonStage2");
		Program.Command("wait 3");
		Assert.True(Unlocked);
		Assert.Equal(1, PlayerPrefsWrapper.GetIntSecure("IAP_SecondStageUnlocked", 0));
		// Once unlocked, the whole donate button is hidden, not just its first child.
		Assert.False(Donate.gameObject.activeSelf);
		// The first tap only bought the stage; a second tap is needed to load it.
		Program.Command("tap ButtonStage2");
		Program.Command("wait 3");
		Assert.Equal("Game_music02", Application.loadedLevelName);
		Program.Command("quit");

		// The store forgets the purchase; the saved unlock stays.
		GoogleIABStandIn.Reset();
		StartToMenu();
		Assert.True(Unlocked);
		Assert.False(Donate.gameObject.activeSelf);
	}

	[Fact]
	public void RestoreUnlocksOnlyOwnedProducts()
	{
		StartToMenu();
		// Nothing is owned yet, so restore ends with a toast and unlocks nothing.
		Program.Command("tap BtnRestore");
		Program.Command("wait 1");
		Assert.True(Logged("[Toast] Nothing to restore."));
		Assert.False(Unlocked);
		GoogleIABStandIn.MarkOwned(SKU);
		Program.Command("tap BtnRestore");
		Program.Command("wait 1");
		Assert.True(Logged("[Toast] Restore Purchases succeeded."));
		Assert.True(Unlocked);
	}

	[Fact]
	public void SilentRestoreAtBillingStartUnlocksWithoutToast()
	{
		GoogleIABStandIn.MarkOwned(SKU);
		StartToMenu();
		Assert.True(Unlocked);
		Assert.False(Logged("[Toast]"));
	}

	[Fact]
	public void PricesComeFromTheInventory()
	{
		// Set before the start, since the inventory with its prices is fetched while the game
		// starts.
		GoogleIABStandIn.SetPrice(SKU, "4,99 zł");
		StartToMenu();
		Assert.True(IDInAppManager.singleton.ProductsListRetrieved);
		Assert.Equal("4,99 zł", IDInAppManager.singleton.GetInAppPrice("UnlockSecondStage"));
	}

	[Fact]
	public void FirstRunUnlocksOnlyPlayersWithPlayedTime()
	{
		Func<bool> Wake = () =>
		{
			// Each wake resets the scene but keeps the data path, so saved prefs carry over
			// between wakes.
			Driver.Reset(m_sDataPath);
			Driver.Build(() => new GameObject("Billing").AddComponent<BillingManager>());
			return Unlocked;
		};
		// No played time, so no unlock; the third wake shows this first wake also stored
		// IAP_INITIALIZED, which blocks the unlock on the second.
		Assert.False(Wake());
		PlayerPrefs.SetFloat("PlayedTime", 30f);
		PlayerPrefs.Save();
		Assert.False(Wake());
		// With the marker gone and 30 s of played time saved, the next wake unlocks.
		PlayerPrefsWrapper.DeleteKeySecure("IAP_INITIALIZED");
		PlayerPrefs.Save();
		Assert.True(Wake());
	}

	[Fact]
	public void DonationIsSetWhenPaidAndResetsAfterTheDays()
	{
		Func<string> Shown = () =>
		{
			DonateMonster coDonate = UnityEngine.Object.FindObjectOfType<DonateMonster>();
			return coDonate._MonsterRenderer.sharedMaterial.mainTexture.name + " " + coDonate._HatRenderer.sharedMaterial.mainTexture.name;
		};
		StartToMenu();
		Program.Command("tap BtnDonate");
		Assert.True(Logged("[GoogleIAB] Purchase failed: Unable to buy item"));
		Assert.Equal(0, PlayerPrefs.GetInt("Zakupiono", 0));
		// Texture names of the monster and its hat, each a "Poor" or "Rich" prefix followed by the
		// set index.
		Assert.Equal("Poor0 PoorHat0", Shown());
		GoogleIABStandIn.MarkPaid(UnityEngine.Object.FindObjectOfType<DonateMonster>()._PurchaseProductID);
		Program.Command("tap BtnDonate");
		Assert.Equal(1, PlayerPrefs.GetInt("Zakupiono", 0));
		Assert.Equal("Rich0 RichHat0", Shown());
		Program.Command("quit");
		StartToMenu();
		Assert.Equal("Rich0 RichHat0", Shown());

		// Past the days the donation ends and the next set shows, kept over a further start.
		Util.SaveTime("LastDonation", DateTime.Now.AddDays(-7));
		Program.Command("quit");
		StartToMenu();
		// Seven days back puts the donation past its days, so the look drops to Poor and the set
		// index moves from 0 to 1.
		Assert.Equal("Poor1 PoorHat1", Shown());
		Program.Command("quit");
		StartToMenu();
		Assert.Equal("Poor1 PoorHat1", Shown());
		Assert.Equal(1, PlayerPrefs.GetInt("LastSetIndex", 0));
	}
}
