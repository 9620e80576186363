/*
 * Yes/no confirmation dialog: either button raises the static EventButtonPressed with its choice,
 * hides the dialog and plays its sound. InitText chooses which of three messages is shown. The
 * dialog also hides itself when SongsManager reports that recording stopped.
 */
using UnityEngine;

public class DialogConfirm : TDialog
{
    public GameObject _TextDeleteSong;
    public GameObject _TextQuitStage;
    public GameObject _TextQuitGame;

    /// <summary>
    /// Static, so listeners stay registered independently of any instance and must remove
    /// themselves.
    /// </summary>
    static public event System.Action<TDialog.EButtonType> EventButtonPressed;

    static public event System.Action EventEndHiding;

    //---------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
        SongsManager.EventStopRecording += EvEndRecording;
    }

    //---------------------------------------------------------
    public override void OnDestroy()
    {
        base.OnDestroy();
        SongsManager.EventStopRecording -= EvEndRecording;
    }

    //---------------------------------------------------------
    public override void EvKeyESCPressed()
    {
        // ESC answers NO, but only while the dialog is fully shown.
        if (IsActive)
            ButtonPressed("NO", 0, Vector3.zero, null);
    }

    //---------------------------------------------------------
    protected override void ButtonPressed(string strName, int nTouchID, Vector3 vPos, Camera coCamera)
    {
        switch (strName)
        { 
            case "YES":
                {
                    // Listeners get the choice before hiding starts; names other than "YES" and
                    // "NO" are ignored.
                    if (null != EventButtonPressed)
                        EventButtonPressed(EButtonType.YES);
                    Visible = false;
                    audio.Play();
                }
                break;
            case "NO":
                {
                    if (null != EventButtonPressed)
                        EventButtonPressed(EButtonType.NO);
                    Visible = false;
                    audio.Play();
                }
                break;
        }
    }
    
    //---------------------------------------------------------
    public void InitText(GameObject coText)
    {
        // All three messages are hidden first, so only the passed object stays active.
        _TextDeleteSong.SetActive(false);
        _TextQuitGame.SetActive(false);
        _TextQuitStage.SetActive(false);
        coText.SetActive(true);
    }

    //---------------------------------------------------------
    public override void EvEndHiding()
    {
        base.EvEndHiding();
        // Passes the end of hiding on to static listeners after the base handling.
        if (null != EventEndHiding)
            EventEndHiding();
    }

    //---------------------------------------------------------
    private void EvEndRecording(float fTime)
    {
        Visible = false;
    }
}
