/*
 * Stores an int and a string through PlayerPrefsWrapper's secure calls and reads them back. It
 * then checks that plain PlayerPrefs has no Coins key and does not hold the alias as written.
 * Finally it deletes Coins, after which its getter returns the given default.
 */
using UnityEngine;
using Xunit;

public class PlayerPrefsWrapperTests : GameTest
{
	[Fact]
	public void SecureValuesRoundTripAndAreNotStoredInPlainText()
	{
		PlayerPrefsWrapper.SetIntSecure("Coins", 1234);
		PlayerPrefsWrapper.SetStringSecure("Alias", "Zed");

		Assert.Equal(1234, PlayerPrefsWrapper.GetIntSecure("Coins", 0));
		Assert.Equal("Zed", PlayerPrefsWrapper.GetStringSecure("Alias", ""));
		Assert.True(PlayerPrefsWrapper.HasKeySecure("Coins"));
		Assert.False(PlayerPrefs.HasKey("Coins"));
		Assert.NotEqual("Zed", PlayerPrefs.GetString("Alias", ""));

		PlayerPrefsWrapper.DeleteKeySecure("Coins");
		Assert.False(PlayerPrefsWrapper.HasKeySecure("Coins"));
		Assert.Equal(7, PlayerPrefsWrapper.GetIntSecure("Coins", 7));
	}
}
