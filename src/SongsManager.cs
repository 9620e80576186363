/*
 * Runs the record, save, load and replay cycle for the current scene and relays it through static
 * events. Recording is started and stopped from the stage menu and timed against _MaxRecTime.
 * Saving and loading are forwarded to MonsterManager, whose success or failure callbacks update
 * the stored song length and the loaded slot before being passed on. Playback counts time against
 * the song length and stops itself. Update runs only while recording or playing, because Start
 * disables the component and only the start of recording or playback enables it again.
 */
using System;
using UnityEngine;

public class SongsManager : TSingleton<SongsManager>
{
    public static event System.Action<int, int> EventSaveSong;
    public static event System.Action<int, int, float> EventLoadSong;

    public static event System.Action<int, int, float> EventSaveSongSucceed;
    public static event System.Action<string, int, int> EventSaveSongFailed;

    public static event System.Action<int, int> EventLoadSongSucceed;
    public static event System.Action<string, int, int> EventLoadSongFailed;

    public static event System.Action<float> EventStartRecording;
    public static event System.Action<float> EventStopRecording;

    public static event System.Action<bool> EventStartPlayingRecordedSong;
    public static event System.Action EventStopPlayingRecordedSong;

    public float _RecordDeltaTime;
    public float _MaxRecTime = 120.0f;
    public DialogSongSelector _DialogSongSelector;
    public DialogBounceScaleInOut _ScaleInOutRecTimer;
    public TextMesh _TextRecTimer;

    private bool m_bIsRecording;
    private bool m_bIsPlayingRecordedSong;
    private bool m_bLoopEnabled;
    /// <summary>
    /// A value of -1 means no song is in memory, so the next play of a slot loads it from file.
    /// </summary>
    private int m_nLoadedSlot = -1;
    private int m_nStageID;
    private float m_fStartRecTime;
    private float m_fEndRecTime;
    private float m_fSongLength;
    private float m_fTimerPlayingSong;
    
    public bool IsRecording
    {
        get { return m_bIsRecording; }
    }

    public bool IsPlayingRecordedSong
    {
        get { return m_bIsPlayingRecordedSong; }
    }

    protected override void Awake()
    {
        base.Awake();

        // Application.loadedLevel is the scene's index, and it serves as the stage number in song
        // file names and PlayerPrefs keys.
        m_nStageID = Application.loadedLevel;

        DialogSongSelector.EventBtnSlotPlayPressed += EvSlotBtnPlayPressed;
        DialogSongSelector.EventBtnSlotDeletePressed += EvSlotBtnDeletePressed;
        DialogSongSelector.EventEnteredNameForNewSong += EvSaveSong;
        DialogStageMenu.EventBtnRecordPressed += EvBtnStartRecordingPressed;
        DialogNowPlaying.EventBtnStopPlayingPressed += EvBtnStopPlayingPressed;
        MonsterManager.EventSaveSongToFileSucceed += EvSaveSongToFileSucceed;
        MonsterManager.EventSaveSongToFileFailed += EvSaveSongToFileFailed;
        MonsterManager.EventLoadSongFromFileSucceed += EvLoadSongFromFileSucceed;
        MonsterManager.EventLoadSongFromFileFailed += EvLoadSongFromFileFailed;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        DialogSongSelector.EventBtnSlotPlayPressed -= EvSlotBtnPlayPressed;
        DialogSongSelector.EventBtnSlotDeletePressed -= EvSlotBtnDeletePressed;
        DialogSongSelector.EventEnteredNameForNewSong -= EvSaveSong;
        DialogStageMenu.EventBtnRecordPressed -= EvBtnStartRecordingPressed;
        DialogNowPlaying.EventBtnStopPlayingPressed -= EvBtnStopPlayingPressed;
        MonsterManager.EventSaveSongToFileSucceed -= EvSaveSongToFileSucceed;
        MonsterManager.EventSaveSongToFileFailed -= EvSaveSongToFileFailed;
        MonsterManager.EventLoadSongFromFileSucceed -= EvLoadSongFromFileSucceed;
        MonsterManager.EventLoadSongFromFileFailed -= EvLoadSongFromFileFailed;
    }

    private void Start()
    {
        enabled = false;
    }

    private void Update()
    {
        if (IsRecording)
        {
            UpdateRecording();
        }

        if (IsPlayingRecordedSong)
        {
            UpdatePlayingRecordedSong();
        }
    }

    /// <summary>
    /// Stops playback once the elapsed time reaches the stored length, for example after 30 frames
    /// of 0.1 s for a 3-second song.
    /// </summary>
    private void UpdatePlayingRecordedSong()
    {
        m_fTimerPlayingSong += Time.deltaTime;

        if (m_fTimerPlayingSong >= m_fSongLength)
        {
            m_bIsPlayingRecordedSong = false;

            if (EventStopPlayingRecordedSong != null)
            {
                SongsManager.EventStopPlayingRecordedSong();
            }

            enabled = false;
        }
    }

    /// <summary>
    /// Shows the remaining time rounded up: with _MaxRecTime 120 and 45.3 s elapsed, 74.7 rounds to
    /// 75 and shows 1:15, and 0.5 s left still shows 0:01. At the limit, recording stops and 0:00
    /// is shown.
    /// </summary>
    private void UpdateRecording()
    {
        if ((Time.time - m_fStartRecTime) >= _MaxRecTime)
        {
            StopRecording();
            _TextRecTimer.text = "0:00";
        }
        else
        {
            int nTimeToStopRecording = Mathf.CeilToInt(_MaxRecTime - (Time.time - m_fStartRecTime));
            int nMinutes = (int)(nTimeToStopRecording / 60.0f);
            int nSeconds = nTimeToStopRecording - (nMinutes * 60);

            _TextRecTimer.text = nMinutes + ":" + nSeconds.ToString("D2");
        }
    }

    /// <summary>
    /// A slot already in memory skips the file read and goes straight to the success path; any
    /// other slot is loaded through MonsterManager.
    /// </summary>
    private void EvSlotBtnPlayPressed(int nSlot, float fSongLength, string strSongName)
    {
        if (nSlot != m_nLoadedSlot)
        {
            if (EventLoadSong != null)
            {
                SongsManager.EventLoadSong(m_nStageID, nSlot, fSongLength);
            }
        }
        else
        {
            EvLoadSongFromFileSucceed(m_nStageID, nSlot, fSongLength);
        }
    }

    /// <summary>
    /// Marks the slot as loaded, restarts the playback timer and enables Update before telling
    /// listeners; the loop flag passed on is m_bLoopEnabled.
    /// </summary>
    private void EvLoadSongFromFileSucceed(int nStageID, int nSlot, float fSongLength)
    {
        m_nLoadedSlot = nSlot;
        m_bIsPlayingRecordedSong = true;
        m_fSongLength = fSongLength;
        m_fTimerPlayingSong = 0.0f;

        enabled = true;

        if (EventLoadSongSucceed != null)
        {
            SongsManager.EventLoadSongSucceed(nStageID, nSlot);
        }
        if (EventStartPlayingRecordedSong != null)
        {
            SongsManager.EventStartPlayingRecordedSong(m_bLoopEnabled);
        }
    }

    /// <summary>
    /// Shows an alert and resets all playback state, so nothing counts as loaded or playing.
    /// </summary>
    private void EvLoadSongFromFileFailed(string strError, int nStageID, int nSlot)
    {
        print("Song Manager -> EvLoadSongFromFileFailed = " + strError);
        EtceteraWrapper.showAlertWithTitleMessageAndButtons("Error!",
                                                    "Unable to load song!",
                                                     new string[] {  "OK"});
        m_nLoadedSlot = -1;
        m_bIsPlayingRecordedSong = false;
        m_fSongLength = 0.0f;
        m_fTimerPlayingSong = 0.0f;

        enabled = false;

        if (EventLoadSongFailed != null)
        {
            SongsManager.EventLoadSongFailed(strError, nStageID, nSlot);
        }
    }
    
    /// <summary>
    /// Toggles recording. A new recording starts only when the song selector has an empty slot, and
    /// it clears the loaded slot so the next play reloads from file.
    /// </summary>
    private void EvBtnStartRecordingPressed()
    {
        if (m_bIsRecording == false)
        {
            if (_DialogSongSelector.HasEmptySlot)
            {
                m_nLoadedSlot = -1;
                _ScaleInOutRecTimer.Visible = true;
                StartRecortding();
            }
        }
        else
        {
            StopRecording();
        }
    }

    private void EvSaveSong(int nSlot)
    {
        if (EventSaveSong != null)
        {
            SongsManager.EventSaveSong(m_nStageID, nSlot);
        }
    }

    /// <summary>
    /// Stores the recorded duration under SongLength_ with stage and slot, and marks the slot as
    /// loaded so the next play of it skips the file read.
    /// </summary>
    private void EvSaveSongToFileSucceed(int nStageID, int nSlot)
    {
        PlayerPrefs.SetFloat("SongLength_" + m_nStageID + "_" + nSlot, m_fEndRecTime - m_fStartRecTime);
        m_nLoadedSlot = nSlot;

        if (EventSaveSongSucceed != null)
        {
            SongsManager.EventSaveSongSucceed(nStageID, nSlot, (m_fEndRecTime - m_fStartRecTime));
        }
    }

    /// <summary>
    /// Stores zero as the slot's length, and no slot counts as loaded.
    /// </summary>
    private void EvSaveSongToFileFailed(string strError, int nStageID, int nSlot)
    {
        EtceteraWrapper.showAlertWithTitleMessageAndButtons("Error!",
                                                            "Unable to save song!",
                                                            new string[] { "OK" });
        print("SongManager -> EvSaveSongToFileFailed = " + strError);
        PlayerPrefs.SetFloat("SongLength_" + nStageID + "_" + nSlot, 0.0f);
        m_nLoadedSlot = -1;

        if (EventSaveSongFailed != null)
        {
            SongsManager.EventSaveSongFailed(strError, nStageID, nSlot);
        }
    }

    /// <summary>
    /// Records the start time and enables Update for the countdown before telling listeners the
    /// record delta time.
    /// </summary>
    private void StartRecortding()
    {
        if (m_bIsRecording == false)
        {
            m_fStartRecTime = Time.time;
            m_fEndRecTime = 0.0f;
            m_bIsRecording = true;

            enabled = true;

            if (EventStartRecording != null)
            {
                SongsManager.EventStartRecording(_RecordDeltaTime);
            }
        }
        else
        {
            print("Dziwne ze wchodzi w to miejsce");
            Debug.DebugBreak();
        }
    }

    /// <summary>
    /// The duration broadcast here, end minus start, is the same value later stored as the song
    /// length on save.
    /// </summary>
    private void StopRecording()
    {
        if (m_bIsRecording == true)
        {
            // Update keeps running for a recorded song that is playing at the same time.
            enabled = m_bIsPlayingRecordedSong;

            m_bIsRecording = false;
            m_fEndRecTime = Time.time;
            _ScaleInOutRecTimer.Visible = false;

            if (EventStopRecording != null)
            {
                SongsManager.EventStopRecording(m_fEndRecTime - m_fStartRecTime);
            }
        }
    }

    /// <summary>
    /// Only the stored length is zeroed; the song file is left in place. Clearing the loaded slot
    /// forces a reload if that slot is played again.
    /// </summary>
    private void EvSlotBtnDeletePressed(int nSlotIndex)
    {
        PlayerPrefs.SetFloat("SongLength_" + m_nStageID + "_" + nSlotIndex, 0.0f);

        if (m_nLoadedSlot == nSlotIndex)
        {
            m_nLoadedSlot = -1;
        }
    }

    /// <summary>
    /// Stops playback and Update at once, without waiting for the song length to run out.
    /// </summary>
    private void EvBtnStopPlayingPressed()
    {
        m_bIsPlayingRecordedSong = false;

        enabled = false;

        if (EventStopPlayingRecordedSong != null)
        {
            SongsManager.EventStopPlayingRecordedSong();
        }
    }
}
