using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps dialogs by GameObject name, tracks the opened ones in stacking order (the last entry is
/// topmost) and routes input to the focused dialog.
/// </summary>
public class DialogManager : TSingleton<DialogManager>
{	
	public static event Action<TDialog> EventDialogOpened;
		
	public Camera _Camera;
	public bool _SortDialogs = false;
	public TDialog[] _Dialogs; //Dialogi dodane do sceny przed Awake
	public int _DialogLayer = 8;
	
	private Dictionary<string, TDialog> m_vDialogs = new Dictionary<string, TDialog>();
	private List<TDialog> m_vOpenedDialogs = new List<TDialog>();
	
	private TDialog m_coFocusDialog = null; //Dialog który ma focus (używane przy modalnych dialogach)
	
	public int NumOpenedDialogs
	{
		get
		{
			return m_vOpenedDialogs.Count;
		}
	}
	
	public int NumDialogs
	{
		get
		{
			return m_vDialogs.Count;
		}
	}
	
	public TDialog this[string name]
	{
		get
		{
			// Throws KeyNotFoundException for an unknown name, while the other lookups check the
			// key first.
			return m_vDialogs[name];
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		//Add new found dialog box
		for(int i=0;i<_Dialogs.Length;++i) //Jak widac nie jest zabezpieczone przed takim samym dialogiem dodanym ponownie do scenu
		{
			AddDialog(_Dialogs[i]);
			
			//if dialog object was active, so he is opened
			if(_Dialogs[i].gameObject.activeSelf == true)
			{
				// A dialog counts as open at startup only when it is active and either has no fade
				// component or does not hide on awake.
				if(!_Dialogs[i]._DialogInOut || (_Dialogs[i]._DialogInOut != null && _Dialogs[i]._DialogInOut.HideOnAwake == false))
				{
					m_vOpenedDialogs.Add(_Dialogs[i]);
				}
			}
		}
		
		if(m_vOpenedDialogs.Count > 0)
			SetFocusOn(m_vOpenedDialogs[m_vOpenedDialogs.Count-1]); //This will give the topmost dialog focus
	}
	
	
	void Update()
	{
	}
	
	/// <summary>
	/// Adds the dialog.
	/// </summary>
	/// <param name='coNewDialog'>
	/// Dodawany dialog
	/// </param>
	public void AddDialog(TDialog coNewDialog)
	{
		// Names must be unique; a second dialog with an existing name is ignored and gets no event
		// hooks.
		if(!m_vDialogs.ContainsKey(coNewDialog.name))
		{
			m_vDialogs.Add(coNewDialog.name,coNewDialog);
						
			//Adds dialogs to mapping in dialog manager
			coNewDialog.EvDialogEndHiding += EvDialogEndHiding;
			coNewDialog.EvDialogDestroyed += RemoveDialog;
		}
	}
	
	//Automatycznie wywolywane przy Destroy w dialogu -> dialog.EvDialogDestroyed += RemoveDialog
	/// <summary>
	/// Removes the dialog.
	/// </summary>
	/// <param name='strDialogName'>
	/// Nazwa dialogu do usuniecia
	/// </param>
	public void RemoveDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			// A destroyed dialog leaves the opened ones and the focus too.
			m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
			if(m_coFocusDialog == m_vDialogs[strDialogName])
				m_coFocusDialog = null;
			m_vDialogs.Remove(strDialogName);
		}
	}
	
	/// <summary>
	/// Shows the dialog at.
	/// </summary>
	/// <param name='strDialogName'>
	/// Nazwa dialogu
	/// </param>
	/// <param name='vPos'>
	/// Pozycja (rzutowana w world space) gdzie pojawi się dialog (tak jakby był w 2d)
	/// </param>
	public void ShowDialogAt(string strDialogName, Vector3 vPos)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			m_vDialogs[strDialogName].transform.position = vPos;
			ShowDialog(strDialogName);
		}
	}
	
	/// <summary>
	/// Shows the dialog.
	/// </summary>
	/// <param name='strDialogName'>
	/// Nazwa dialogu
	/// </param>
	public void ShowDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			// Visible is set even when a modal dialog keeps focus, so the new dialog fades in
			// underneath it.
			m_vDialogs[strDialogName].Visible = true;
			
			//Czy focus nie jest ustawiony? Czy gdy focus jest ustawiony to czy nie jecet modalny? Czy próbujemy go zamienić na nie modalny - jak tak to nie zamieniaj !! - tylko otwórz nowy dialog ?
			if(m_coFocusDialog == null || (m_coFocusDialog.IsModal == false || m_vDialogs[strDialogName]._IsModal == true))
			{
				//Dodaj jako ostatni (to zmienia focus, zastępuje modalny dialog z focus'em oraz ustawia wyżej w sortingu)
				if(!m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
					m_vOpenedDialogs.Add(m_vDialogs[strDialogName]);
				
				SetFocusOn(m_vDialogs[strDialogName]);
				
				//Event dialog opened!
				if(null != EventDialogOpened)
					EventDialogOpened(m_vDialogs[strDialogName]);
			}
			else
			{
				//Jezeli dialog jest w opened to by co prawda nie nie miał szansy otworzyc, ale powinien byc dodany do ostatnich dialogow - np przez przycisk w dialogu
				if(m_vOpenedDialogs.Contains(m_vDialogs[strDialogName]))
					m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
				
				// Inserts just below the top so the modal dialog stays last; with an empty list
				// this index would be -1, but a focused modal dialog means the list is not empty.
				m_vOpenedDialogs.Insert(m_vOpenedDialogs.Count - 1,m_vDialogs[strDialogName]);
				
				//sortowanie dialogow
				if(_SortDialogs)
					SimpleDialogSortZPlus();
				
				//Event dialog opened!
				if(null != EventDialogOpened)
					EventDialogOpened(m_vDialogs[strDialogName]);
			}
		}
	}
	
	/// <summary>
	/// Hides the dialog.
	/// </summary>
	/// <param name='strDialogName'>
	/// Nazwa dialogu
	/// </param>
	public void HideDialog(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			m_vDialogs[strDialogName].Visible = false;
		}
	}
	
	/// <summary>
	/// Determines whether dialog is visible.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='strDialogName'>
	/// Nazwa dialogu
	/// </param>
	public bool IsDialogVisible(string strDialogName)
	{
		if(m_vDialogs.ContainsKey(strDialogName))
		{
			return m_vDialogs[strDialogName].Visible;
		}
		
		return false;
	}
	
	/// <summary>
	/// Czy dialog o danej nazwie ma focus
	/// </summary>
	/// <param name="strDialogName">
	/// nazwa sprawdzanego dialogu
	/// </param>
	public bool HasFocus(string strDialogName)
	{
		if(m_coFocusDialog != null)
		{
			if(m_coFocusDialog.name == strDialogName)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Ev key BACK.
	/// </summary>
	public void EvKeyBackPressed()
	{			
		//plaform is ios or android, and ESC is BACK button!!!		
		if(m_coFocusDialog != null && m_coFocusDialog.IsActive)
		{
			m_coFocusDialog.EvKeyESCPressed();
		}
	}

	/// <summary>
	/// Event zakończenia ukrywania dialogu.
	/// </summary>
	/// <param name="strDialogName">
	/// nazwa ukrytego dialogu
	/// </param>
	public void EvDialogEndHiding(string strDialogName)
	{		
		//Zdejmij dialog z ostatnich
		m_vOpenedDialogs.Remove(m_vDialogs[strDialogName]);
		
		//Jezeli byl w focus'ie to zmień focus
		if(m_coFocusDialog != null && m_vDialogs[strDialogName] == m_coFocusDialog)
		{
			m_coFocusDialog = null;
			
			//Ustaw focus na ostatni dialog (jak już nie ma focus'a)
			if(m_vOpenedDialogs.Count > 0)
			{
				// Focus falls back to the dialog that is now topmost.
				SetFocusOn(m_vOpenedDialogs[m_vOpenedDialogs.Count-1]);
			}
		}
	}
	
	/// <summary>
	/// Event naciśnięcia przycisku myszy (lub ekranu dotykowego) 
	/// </summary>
	/// <returns>
	/// Czy obsłużono mysz (true) czy nie (false)
	/// </returns>
	/// <param name='nID'>
	/// ID wszystkich events onMouse musi byc takie samo
	/// </param>	
	/// <param name="vPos">
	/// pozycja myszy (lub pierwszego dotyku)
	/// </param>
	public bool EvMouseButtonDown(int nID, Vector3 vPos)
	{			
		// A modal dialog takes every press, even one outside its bounds.
		if(m_coFocusDialog != null && m_coFocusDialog.IsModal)
		{
			m_coFocusDialog.EvMouseButtonDown(nID,vPos,_Camera);
			return true;
		}
		
		//Zrzuć raycasta na współrzędną myszy
		Ray coRay = _Camera.ScreenPointToRay(GameInput.GetPosition(nID));
		RaycastHit coHit;
		
		//Co zostało trafione? Czy jest dialogiem, a jak jest dialogiem to czy jest aktywny?
		if(Physics.Raycast(coRay,out coHit,Mathf.Infinity,(1 << _DialogLayer)))
		{
			TDialog coDialog = coHit.transform.GetComponent<TDialog>();
			
			if(coDialog != null && coDialog.IsActive)
			{
				SetFocusOn(coDialog);
				m_coFocusDialog.EvMouseButtonDown(nID,vPos,_Camera);
				return true;
			}
			else
			{
				//atrapa rzeczy pod spodem
				return false;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Event  puszczenia przycisku myszy (lub ekranu dotykowego)
	/// </summary>
	/// <returns>
	/// Czy obsłużono mysz (true) czy nie (false)
	/// </returns>
	/// <param name='nID'>
	/// ID wszystkich events onMouse musi byc takie samo
	/// </param>	
	/// <param name="vPos">
	/// pozycja myszy (lub pierwszego dotyku)
	/// </param>
	public bool EvMouseButtonUp(int nID, Vector3 vPos, bool bClicked)
	{		
		// Release and drag events go to whichever dialog has focus, even when the pointer is not
		// over it.
		if(m_coFocusDialog != null)
		{
			if(bClicked == true)
				m_coFocusDialog.EvMouseClick(nID,vPos,_Camera);
			
			m_coFocusDialog.EvMouseButtonUp(nID, vPos,_Camera);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Event Przycisk myszy wciśnięty lub ekran dotykowy (lub targnięcie kciukiem tzn. jakiś z tych 3 - jeżeli chcesz specyficzne ID to używaj GameInput.GetNumTouches)
	/// </summary>
	/// <returns>
	/// Czy dialog obsłużył (true), czy nie(false)
	/// </returns>
	/// <param name='nID'>
	/// ID wszystkich events onMouse musi byc takie samo
	/// </param>	
	/// <param name="vPos">
	/// pozycja myszy (lub pierwszego dotyku)
	/// </param>
	public bool EvMouseButton(int nID, Vector3 vPos)
	{	
		if(m_coFocusDialog != null)
		{
			m_coFocusDialog.EvMouseButton(nID,vPos,_Camera);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Sets the focus on dialog.
	/// </summary>
	/// <param name='coDialog'>
	/// Dialog, na którym ma być ustawiony focus
	/// </param>
	private void SetFocusOn(TDialog coDialog)
	{	
		//Ustaw focus na current
		if(m_coFocusDialog != coDialog)
		{
			//Day event lost focus poprzednikowi
			if(m_coFocusDialog != null)
				m_coFocusDialog.EvLostFocus();
			
			//Ustaw nowy focus na object
			m_coFocusDialog = coDialog;
			
			if(m_coFocusDialog != null)
			{
				//daj znać obiektowi, że zdobył focus
				m_coFocusDialog.EvGotFocus();
				
				//Jeżeli dialog nie jest na samej górze opened dialog to dodaj na samą górę (zostanie zmieniona kolejnosc tylko opened)
				if(m_vOpenedDialogs[m_vOpenedDialogs.Count-1] != m_coFocusDialog)
				{
					m_vOpenedDialogs.Remove(m_coFocusDialog);
					m_vOpenedDialogs.Add(m_coFocusDialog);
				}
				
				//Sortowanie Dialogow po zmianie focus'a lub/i kolejnosci pojawienia sie dialogow widac reflekcje zmian
				if(_SortDialogs && m_vOpenedDialogs.Count > 1)
					SimpleDialogSortZPlus();
			}
		}
	}
	
	/// <summary>
	/// Przypisuje pozycje z[Z w world space] dla dialogow, dzieki temu upewniamy sie,
	/// ze na samej gorze bedzie najmlodszy dialog, i ten dialog ktory ma focus jest na samej gorze
	/// </summary>
	private void SimpleDialogSortZPlus() //zaleznie od przypisanej sceny moze byc potrzebne sortowanie wedlug z, szczegolnie jezeli grafiki sa transparentne (np glowy)
	{
		// Splits the clip range into Count+2 slots and places dialog i at far minus (i+2) slots,
		// for example near 0, far 100 and 3 dialogs gives slots of 20 and depths 60, 40, 20, so
		// later dialogs sit closer to the camera.
		float fDist = (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count + 2); //+2 zeby dialogi nie byÅ‚y za near i nie za far (near i far trochę do wewnątrz)
		Vector3 vPos;
		
		for(int i=0;i<m_vOpenedDialogs.Count;i++)
		{
			vPos = m_vOpenedDialogs[i].transform.position; //zakladamy, że dialog ma pozycje z = 0, x i y nie zmieniamy
			// Uses only the z part of the forward offset plus the camera z, so this assumes a
			// camera looking along world z.
			vPos.z = (_Camera.transform.forward * (_Camera.farClipPlane - ((i + 2) * fDist))).z + _Camera.transform.position.z;
			
			m_vOpenedDialogs[i].transform.position = vPos;
		}
	}
	
	/// <summary>
	/// Updates x,y,z [Z w world space] dla dialogow, dzieki temu upewniamy sie,
	/// ze na samej gorze bedzie najmlodszy dialog, i ten dialog ktory ma focus jest na samej gorze
	/// !Update X,Y -> tylko jezeli na planszy znajduja sie dwie kamery, ktore zmieniaja perspektywe
	/// </summary>
	private void DialogSort()
	{
		float fDist = (_Camera.farClipPlane - _Camera.nearClipPlane) / (m_vOpenedDialogs.Count + 2); //+2 zeby dialogi nie byÅ‚y za near i nie za far (near i far trochÄ™ do wewnÄ…trz)
		Vector3 vPos;
		
		for(int i=0;i<m_vOpenedDialogs.Count;i++)
		{
			//Update X oraz Y
			vPos = _Camera.WorldToScreenPoint(m_vOpenedDialogs[i].transform.position); //Je¿eli dialogi s¹ u dzieci, to po tym bêdzie mo¿na dalej je przesuwaæ, je¿eli u rodziców na tym bêdzie dzia³aæ
			vPos.z = 0.0f;	
			vPos = _Camera.ScreenToWorldPoint(vPos);
			
			//Update Z
			vPos += _Camera.transform.forward * (_Camera.farClipPlane - ((i + 2) * fDist));
			
			m_vOpenedDialogs[i].transform.position = vPos;
		}
	}
}
