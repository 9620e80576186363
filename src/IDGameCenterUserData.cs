/*
 * Holds one player's entry for leaderboards and friend lists: id, alias, avatar path, leaderboard
 * category, score, rank and friend flag. The constructors fill different subsets, Init copies
 * every field from another entry or takes them from a GPGScore, and Save and Load persist an entry
 * through PlayerPrefsWrapper. Persisted keys combine a category with the player id, and a separate
 * key maps a numeric slot to that id, so Load has to restore the id before it can read anything
 * else.
 */
using UnityEngine;

using Prime31;

public class IDGameCenterUserData
{
	public string _Id;
	public string _Alias;
	public string _AvatarPath;
	
	public string _Category;
	public long _Value;
	public int _Rank;	
	
	public bool _IsFriend;
	
	public IDGameCenterUserData(GPGScore coScore)
	{
		Init(coScore);
	}

	public IDGameCenterUserData()
	{

	}

	/// <summary>
	/// _Rank stays 0 and _Category stays null with this constructor.
	/// </summary>
	public IDGameCenterUserData(bool bIsFriend, string strID, string strAlias, string strAvatarPath)
	{
		_Id = strID;
		_Alias = strAlias;
		_AvatarPath = strAvatarPath;
		_Value = 0;
		_IsFriend = bIsFriend;
	}

	public IDGameCenterUserData(bool bIsFriend, string strID, string strAlias, string strAvatarPath, long nValue)
	{
		_Id = strID;
		_Alias = strAlias;
		_AvatarPath = strAvatarPath;
		_Value = nValue;
		_IsFriend = bIsFriend;
	}

	public IDGameCenterUserData(bool bIsFriend, string strID, string strAlias, string strAvatarPath, long nValue, int nRank)
	{
		_Id = strID;
		_Alias = strAlias;
		_AvatarPath = strAvatarPath;
		_Value = nValue;
		_Rank = nRank;
		_IsFriend = bIsFriend;
	}
	
	public IDGameCenterUserData(IDGameCenterUserData gcFriend)
	{
		Init(gcFriend);
	}

	/// <summary>
	/// The score value is converted to long and the rank cast to int; _IsFriend is left as it was.
	/// </summary>
	public void Init(GPGScore coScore)
	{
		_AvatarPath = coScore.avatarUrl;
		_Id = coScore.playerId;
		_Alias = coScore.displayName;
		_Value = System.Convert.ToInt64(coScore.value);
		_Category = coScore.leaderboardId;
		_Rank = (int)coScore.rank;
	}

	/// <summary>
	/// Copies every field, so the new entry matches the source field for field.
	/// </summary>
	public void Init(IDGameCenterUserData gcFriend)
	{
		_AvatarPath = gcFriend._AvatarPath;
		_Alias = gcFriend._Alias;
		_Value = gcFriend._Value;
		_Category = gcFriend._Category;
		_Rank = gcFriend._Rank;
		_Id = gcFriend._Id;
		_IsFriend = gcFriend._IsFriend;
	}

	/// <summary>
	/// For category "weekly", slot 2 and id "p7", key "FTBID_weekly2" stores "p7" and the score
	/// goes under "FTB_weeklyp7_Value"; the alias alone uses the secure setter.
	/// </summary>
	public void Save(int nIndex, string strCategory)
	{
		PlayerPrefsWrapper.SetString("FTBID_" + strCategory + nIndex, _Id);
		PlayerPrefsWrapper.SetStringSecure("FTB_" + strCategory + _Id + "_Alias", _Alias);
		PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_AvatarPath", _AvatarPath);
		PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_Category", _Category);
		PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_Value", _Value.ToString());
		PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Rank", _Rank);
		PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_IsFriend", _IsFriend ? 1 : 0);
	}
	
	/// <summary>
	/// Reads the slot's id first because every other key contains it; an unused slot gives an empty
	/// id and the remaining fields fall back to their defaults.
	/// </summary>
	public void Load(int nIndex, string strCategory)
	{
		_Id = PlayerPrefsWrapper.GetString("FTBID_" + strCategory + nIndex, string.Empty);
		_Alias = PlayerPrefsWrapper.GetStringSecure("FTB_" + strCategory + _Id + "_Alias", string.Empty);
		_AvatarPath = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_AvatarPath", string.Empty);
		_Category = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_Category", string.Empty);
		// A stored value that is not a valid long leaves _Value at 0, since TryParse writes 0 when
		// it fails.
		long.TryParse(PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_Value", "0"), out _Value);
		_Rank = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Rank", 0);
		_IsFriend = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_IsFriend", 0) == 1;
	}
	
	public override string ToString ()
	{
		return "Player: ID = " + _Id + " -> Alias: " + _Alias + " -> Is Friend = " + _IsFriend.ToString();
	}
}
