/*
 * Holds the game's localized strings, per-language font and texture data, and per-language
 * textures, and serves them for the selected language. The serialized arrays _LanguagesData, _Text
 * and _TextureText are filled through the editor setters. In Awake, when the singleton refers to
 * this instance, they are indexed into dictionaries keyed by language, string ID and texture ID. A
 * language is then taken from PlayerPrefs or the system language, and its textures are loaded.
 * Text rows keep the ID in column 0 and language L in column (int)L + 1. LoadLanguage swaps
 * textures, saves the choice and raises EventNewLanguageLoaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : TSingleton<LocalizationManager>
{
	/// <summary>
	/// These values are stored as ints in PlayerPrefs and double as column offsets, so their order
	/// fixes the table layout. Text reads column (int)L + 1, so ENGLISH (1) reads column 2. Texture
	/// rows index by (int)L directly. NOTES (0) is also the value Awake treats as "nothing saved
	/// yet".
	/// </summary>
	public enum ELanguageID
	{
		NOTES,
		ENGLISH,
		POLISH,
		ITALIAN,
		SPANISH,
		FRENCH,
		GERMAN,
		RUSSIAN,
		JAPANESE,
		CHINESE_SIMPLIFIED,
		KOREAN,
		PORTUGUESE,
		CHINESE_TRADITIONAL,
		ARABIC
	}

	[Serializable]
	public class LanguageData
	{
		public LocalizationManager.ELanguageID _LanguageID;

		public Font _Font;

		public Texture[] _TexturePage;
	}

	[Serializable]
	public class Row
	{
		/// <summary>
		/// Column 0 is the string ID used as the dictionary key, and column n + 1 holds the text
		/// for language n. Awake needs every row to have at least one column and a unique ID.
		/// </summary>
		public string[] _Columns;
	}

	[Serializable]
	public class TextureRow
	{
		/// <summary>
		/// One entry per language column, indexed by the raw ELanguageID value in LoadTexture and
		/// GetTextureText.
		/// </summary>
		public LocalizationManager.LocalizedTexture[] _LocalizedTextures;

		public string _TextID = string.Empty;

		/// <summary>
		/// An index at or past the end yields null instead of throwing, which lets GetTextureText
		/// return null for a language the row has no entry for.
		/// </summary>
		public LocalizationManager.LocalizedTexture this[int nIndex]
		{
			get
			{
				if (nIndex < this._LocalizedTextures.Length)
				{
					return this._LocalizedTextures[nIndex];
				}
				return null;
			}
		}

		/// <summary>
		/// Only the list's count is read. Each slot gets an empty LocalizedTexture, and callers
		/// fill the slots through SetTexture.
		/// </summary>
		public TextureRow(List<Texture> vRow)
		{
			this._LocalizedTextures = new LocalizationManager.LocalizedTexture[vRow.Count];
			for (int i = 0; i < this._LocalizedTextures.Length; i++)
			{
				this._LocalizedTextures[i] = new LocalizationManager.LocalizedTexture();
			}
		}

		/// <summary>
		/// Leaves the array null, so every member that reads its Length throws until it is
		/// assigned. SetLocalizationFromEditor assigns it right after calling this.
		/// </summary>
		public TextureRow()
		{
			this._LocalizedTextures = null;
		}

		/// <summary>
		/// Stores both the live texture and its resource path. An index past the end is ignored
		/// without notice.
		/// </summary>
		public void SetTexture(int nIndex, Texture coTexture, string strTexturePath)
		{
			if (nIndex < this._LocalizedTextures.Length)
			{
				this._LocalizedTextures[nIndex].Texture = coTexture;
				this._LocalizedTextures[nIndex]._TextureResourcePath = strTexturePath;
			}
		}

		/// <summary>
		/// Loads every column. Slots already loaded or with an empty path are skipped by
		/// LocalizedTexture.LoadTexture.
		/// </summary>
		public void LoadTextures()
		{
			if (this._LocalizedTextures.Length > 0)
			{
				for (int i = 0; i < this._LocalizedTextures.Length; i++)
				{
					this._LocalizedTextures[i].LoadTexture();
				}
			}
		}

		public void UnloadTextures()
		{
			for (int i = 0; i < this._LocalizedTextures.Length; i++)
			{
				this._LocalizedTextures[i].UnloadTexture();
			}
		}

		/// <summary>
		/// Loads at most one column and returns its texture. Returns null when the index is past
		/// the end or when nothing was found at the path.
		/// </summary>
		public Texture LoadTexture(int nIndex)
		{
			if (nIndex < this._LocalizedTextures.Length)
			{
				this._LocalizedTextures[nIndex].LoadTexture();
				return this._LocalizedTextures[nIndex].Texture;
			}
			return null;
		}

		public void UnloadTexture(int nIndex)
		{
			if (nIndex < this._LocalizedTextures.Length)
			{
				this._LocalizedTextures[nIndex].UnloadTexture();
			}
		}

		public int NumTextures
		{
			get
			{
				return this._LocalizedTextures.Length;
			}
		}

		/// <summary>
		/// Copying through a List rebuilds the array one slot longer, with existing entries kept in
		/// order and an empty slot at the end.
		/// </summary>
		public void AddColumn()
		{
			List<LocalizationManager.LocalizedTexture> vTextures = new List<LocalizationManager.LocalizedTexture>(this._LocalizedTextures);
			vTextures.Add(new LocalizationManager.LocalizedTexture());
			this._LocalizedTextures = vTextures.ToArray();
		}

		/// <summary>
		/// Later slots shift down by one, so every entry after nIndex ends up at a different
		/// language index.
		/// </summary>
		public void RemoveColumn(int nIndex)
		{
			if (nIndex < this._LocalizedTextures.Length)
			{
				List<LocalizationManager.LocalizedTexture> vTextures = new List<LocalizationManager.LocalizedTexture>(this._LocalizedTextures);
				vTextures.RemoveAt(nIndex);
				this._LocalizedTextures = vTextures.ToArray();
			}
		}
	}

	[Serializable]
	public class LocalizedTexture
	{
		/// <summary>
		/// Private and not marked for serialization, so only the path persists and the texture has
		/// to be loaded at runtime.
		/// </summary>
		private Texture m_COTexture;

		public string _TextureResourcePath = string.Empty;

		public Texture Texture
		{
			get
			{
				return this.m_COTexture;
			}
			set
			{
				this.m_COTexture = value;
			}
		}

		public LocalizedTexture()
		{
			this._TextureResourcePath = string.Empty;
			this.m_COTexture = null;
		}

		/// <summary>
		/// Leaves the texture null, so the first LoadTexture call fetches it from the path.
		/// </summary>
		public LocalizedTexture(string strPath)
		{
			this._TextureResourcePath = strPath;
		}

		/// <summary>
		/// Loads once: a texture already present or an empty path makes this a no-op, so repeated
		/// calls are cheap. The stored project path ("Assets/Resources/...") is loaded in the form
		/// Resources.Load takes, which works in builds as well as in the editor.
		/// </summary>
		public void LoadTexture()
		{
			if (this.m_COTexture == null && this._TextureResourcePath.Length > 0)
			{
				this.m_COTexture = (Resources.Load(Util.GetResourceFilePath(this._TextureResourcePath), typeof(Texture)) as Texture);
			}
		}

		/// <summary>
		/// Releases the asset with Resources.UnloadAsset and clears the reference, so a later
		/// LoadTexture reloads it from the path.
		/// </summary>
		public void UnloadTexture()
		{
			if (this.m_COTexture != null)
			{
				Resources.UnloadAsset(this.m_COTexture);
				this.m_COTexture = null;
			}
		}
	}

	public LocalizationManager.LanguageData[] _LanguagesData;

	public LocalizationManager.Row[] _Text;

	public LocalizationManager.TextureRow[] _TextureText;

	/// <summary>
	/// These dictionaries are built once in Awake and share the Row and TextureRow objects in the
	/// arrays. In-place edits by SetTextToTable show through them, but the new rows made by
	/// SetLocalizationFromEditor do not.
	/// </summary>
	private Dictionary<LocalizationManager.ELanguageID, LocalizationManager.LanguageData> m_vData = new Dictionary<LocalizationManager.ELanguageID, LocalizationManager.LanguageData>();

	private Dictionary<string, LocalizationManager.Row> m_vText = new Dictionary<string, LocalizationManager.Row>();

	private Dictionary<string, LocalizationManager.TextureRow> m_vTextureText = new Dictionary<string, LocalizationManager.TextureRow>();

	/// <summary>
	/// ENGLISH only until Awake replaces it with the saved or system-derived language.
	/// </summary>
	private LocalizationManager.ELanguageID m_eSelectedLanguage = LocalizationManager.ELanguageID.ENGLISH;

	/// <summary>
	/// Raised by LoadLanguage only when the language actually changes. The event is static, so
	/// subscribers must remove themselves.
	/// </summary>
	public static event Action<LocalizationManager.ELanguageID> EventNewLanguageLoaded;

	public LocalizationManager.ELanguageID SelectedLanguage
	{
		get
		{
			return this.m_eSelectedLanguage;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (TSingleton<LocalizationManager>.singleton == this)
		{
			// A stored 0 (NOTES) is also the default when no key exists, and it triggers the
			// system-language mapping. Unmapped system languages fall back to English, among them
			// Korean and Arabic. The result is saved, so the mapping runs only until a language is
			// stored.
			this.m_eSelectedLanguage = (LocalizationManager.ELanguageID)PlayerPrefs.GetInt("SelectedLanguage", 0);
			if (this.m_eSelectedLanguage == LocalizationManager.ELanguageID.NOTES)
			{
				switch (Application.systemLanguage)
				{
				case SystemLanguage.English:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.ENGLISH;
					break;
				case SystemLanguage.French:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.FRENCH;
					break;
				case SystemLanguage.Polish:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.POLISH;
					break;
				case SystemLanguage.Italian:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.ITALIAN;
					break;
				case SystemLanguage.German:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.GERMAN;
					break;
				case SystemLanguage.Spanish:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.SPANISH;
					break;
				case SystemLanguage.Russian:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.RUSSIAN;
					break;
				case SystemLanguage.Chinese:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.CHINESE_SIMPLIFIED;
					break;
				case SystemLanguage.Japanese:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.JAPANESE;
					break;
				case SystemLanguage.Portuguese:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.PORTUGUESE;
					break;
				default:
					this.m_eSelectedLanguage = LocalizationManager.ELanguageID.ENGLISH;
					break;
				}
				PlayerPrefs.SetInt("SelectedLanguage", (int)this.m_eSelectedLanguage);
			}
			// Dictionary.Add throws on a duplicate language, string ID or texture ID. That aborts
			// Awake before the remaining tables and the textures are set up.
			for (int i = 0; i < this._LanguagesData.Length; i++)
			{
				this.m_vData.Add(this._LanguagesData[i]._LanguageID, this._LanguagesData[i]);
			}
			for (int j = 0; j < this._Text.Length; j++)
			{
				this.m_vText.Add(this._Text[j]._Columns[0], this._Text[j]);
			}
			for (int k = 0; k < this._TextureText.Length; k++)
			{
				this.m_vTextureText.Add(this._TextureText[k]._TextID, this._TextureText[k]);
			}
			// Only the selected language's textures are loaded. The others stay unloaded until
			// LoadLanguage switches to them.
			this.LoadLocalizedTextures(this.m_eSelectedLanguage);
		}
	}

	/// <summary>
	/// Works only after Awake and throws KeyNotFoundException for a language with no entry.
	/// GetFontDataFromTable scans the array instead, so it also works before Awake and returns null
	/// when nothing matches.
	/// </summary>
	public LocalizationManager.LanguageData GetFontData(LocalizationManager.ELanguageID eLanguageID)
	{
		return this.m_vData[eLanguageID];
	}

	public LocalizationManager.LanguageData GetFontDataFromTable(LocalizationManager.ELanguageID eLanguageID)
	{
		for (int i = 0; i < this._LanguagesData.Length; i++)
		{
			if (this._LanguagesData[i]._LanguageID == eLanguageID)
			{
				return this._LanguagesData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// An empty list is ignored and the old table stays. Otherwise each inner list becomes one
	/// row's columns.
	/// </summary>
	public void SetLocalizationFromEditor(List<List<string>> vText)
	{
		if (vText.Count > 0)
		{
			this._Text = new LocalizationManager.Row[vText.Count];
			for (int i = 0; i < vText.Count; i++)
			{
				this._Text[i] = new LocalizationManager.Row();
				this._Text[i]._Columns = vText[i].ToArray();
			}
		}
	}

	/// <summary>
	/// Copies each row's columns into new lists, so edits to the result leave the table alone until
	/// they are passed back.
	/// </summary>
	public List<List<string>> GetLocalizationForEditor()
	{
		List<List<string>> vText = new List<List<string>>();
		for (int i = 0; i < this._Text.Length; i++)
		{
			vText.Add(new List<string>(this._Text[i]._Columns));
		}
		return vText;
	}

	/// <summary>
	/// Returns the same TextureRow objects, not copies, so changes made to them act on the table
	/// directly.
	/// </summary>
	public List<LocalizationManager.TextureRow> GetLocalizationTextureForEditor()
	{
		List<LocalizationManager.TextureRow> vText = new List<LocalizationManager.TextureRow>();
		for (int i = 0; i < this._TextureText.Length; i++)
		{
			vText.Add(this._TextureText[i]);
		}
		return vText;
	}

	/// <summary>
	/// Rebuilds every row with new LocalizedTexture objects that carry only the paths. Loaded
	/// textures are not carried over.
	/// </summary>
	public void SetLocalizationFromEditor(List<LocalizationManager.TextureRow> vText)
	{
		if (vText.Count > 0)
		{
			this._TextureText = new LocalizationManager.TextureRow[vText.Count];
			for (int i = 0; i < vText.Count; i++)
			{
				this._TextureText[i] = new LocalizationManager.TextureRow();
				this._TextureText[i]._LocalizedTextures = new LocalizationManager.LocalizedTexture[vText[i].NumTextures];
				for (int j = 0; j < this._TextureText[i]._LocalizedTextures.Length; j++)
				{
					this._TextureText[i]._LocalizedTextures[j] = new LocalizationManager.LocalizedTexture(vText[i]._LocalizedTextures[j]._TextureResourcePath);
				}
				this._TextureText[i]._TextID = vText[i]._TextID;
			}
		}
	}

	/// <summary>
	/// The column is the selected language + 1, so FRENCH (5) reads column 6. A missing ID or a row
	/// too short for the language throws inside the try. The exception is logged with the ID, and
	/// an empty string is returned.
	/// </summary>
	public string GetText(string strID)
	{
		try
		{
			return this.m_vText[strID]._Columns[(int)(this.m_eSelectedLanguage + 1)];
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + " -> No Localized String ID -> " + strID);
		}
		return string.Empty;
	}

	/// <summary>
	/// Reverse lookup: returns column nIDColum of the first row whose column nLanguageCoumn equals
	/// strText, or an empty string if no row matches. Both columns are raw indexes with no +1
	/// offset.
	/// </summary>
	public string GetTextID(string strText, int nIDColum, int nLanguageCoumn)
	{
		for (int i = 0; i < this._Text.Length; i++)
		{
			if (this._Text[i]._Columns[nLanguageCoumn] == strText)
			{
				return this._Text[i]._Columns[nIDColum];
			}
		}
		return string.Empty;
	}

	public Texture GetTextureText(string strID)
	{
		// Uses the raw enum value as the index, with no +1. A missing ID throws, since nothing
		// catches it here. The result is null when the slot is past the end or its texture is not
		// loaded.
		LocalizationManager.LocalizedTexture coTexture = this.m_vTextureText[strID][(int)this.m_eSelectedLanguage];
		return (coTexture != null) ? coTexture.Texture : null;
	}

	public string GetText(LocalizationManager.ELanguageID elanguageID, string strID)
	{
		try
		{
			// Same column rule as GetText but for any language. The log line carries the language
			// and ID but not the exception message.
			return this.m_vText[strID]._Columns[(int)(elanguageID + 1)];
		}
		catch
		{
			Debug.LogError(string.Format("Nie znaleziono tekstu [{0}]->{1}", elanguageID, strID));
		}
		return string.Empty;
	}

	/// <summary>
	/// Scans the serialized array, so it works before Awake and sees rows built since then.
	/// </summary>
	public string GetTextFromTable(LocalizationManager.ELanguageID elanguageID, string strID)
	{
		for (int i = 0; i < this._Text.Length; i++)
		{
			if (this._Text[i]._Columns[0] == strID)
			{
				return this._Text[i]._Columns[(int)(elanguageID + 1)];
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Writes only the first row whose ID matches, and does nothing for an unknown ID. The rows are
	/// shared with m_vText, so GetText returns the new value at once.
	/// </summary>
	public void SetTextToTable(LocalizationManager.ELanguageID elanguageID, string strID, string strValue)
	{
		for (int i = 0; i < this._Text.Length; i++)
		{
			if (this._Text[i]._Columns[0] == strID)
			{
				this._Text[i]._Columns[(int)(elanguageID + 1)] = strValue;
				break;
			}
		}
	}

	public string GetWholeText(LocalizationManager.ELanguageID eLanguageID)
	{
		string strText = string.Empty;
		int nLanguageColumn = (int)(eLanguageID + 1);
		// Starts at row 1, so row 0 is left out. With three rows, rows 1 and 2 are joined with no
		// separator.
		for (int i = 1; i < this._Text.Length; i++)
		{
			strText += this._Text[i]._Columns[nLanguageColumn];
		}
		return strText;
	}

	public void LoadLanguage(LocalizationManager.ELanguageID eLanguageID)
	{
		// Asking for the current language does nothing: no reload and no event. The old language's
		// textures are unloaded before the field changes, then the new language's are loaded.
		if (this.m_eSelectedLanguage != eLanguageID)
		{
			this.UnloadLocalizedTextures(this.m_eSelectedLanguage);
			this.m_eSelectedLanguage = eLanguageID;
			this.LoadLocalizedTextures(this.m_eSelectedLanguage);
			PlayerPrefs.SetInt("SelectedLanguage", (int)this.m_eSelectedLanguage);
			if (LocalizationManager.EventNewLanguageLoaded != null)
			{
				LocalizationManager.EventNewLanguageLoaded(eLanguageID);
			}
		}
	}

	/// <summary>
	/// Loop bound is the dictionary count but indexing uses the array, assuming both hold the same
	/// rows in order. Rows too short for the language are skipped.
	/// </summary>
	private void LoadLocalizedTextures(LocalizationManager.ELanguageID eLanguageID)
	{
		int nLanguageColumn = (int)eLanguageID;
		// An exception ends the loop and is swallowed, so rows after a failing one are left
		// unloaded.
		try
		{
			for (int i = 0; i < this.m_vTextureText.Count; i++)
			{
				this._TextureText[i].LoadTexture(nLanguageColumn);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Mirrors LoadLocalizedTextures: same raw column, same count-versus-array pairing, and
	/// exceptions swallowed the same way.
	/// </summary>
	private void UnloadLocalizedTextures(LocalizationManager.ELanguageID eLanguageID)
	{
		int nLanguageColumn = (int)eLanguageID;
		try
		{
			for (int i = 0; i < this.m_vTextureText.Count; i++)
			{
				this._TextureText[i].UnloadTexture(nLanguageColumn);
			}
		}
		catch (Exception)
		{
		}
	}
}
