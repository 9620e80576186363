/*
 * Loads the monster prefabs one per frame and keeps them as children of this object. Once the
 * loading fade ends, it enables touch input, plays every monster's song and lets touches grab
 * monsters. While random mode is on, it counts each music loop from Synchro, and every
 * _RandomNumLoops loops it runs one to three random actions that add, remove or swap monsters
 * among SlotManager's slots. It also handles SongsManager's save and load requests by writing each
 * monster's song bytes to one file per stage and slot, and reading them back in the same monster
 * order. Listeners are attached in Awake and detached in OnDestroy, and results go out through
 * static callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MonsterManager : MonoBehaviour
{
    public static System.Action<int, int> EventRandomNextLoop;
    public static System.Action<bool> EventRandomEnabled;
    public static System.Action<string, int, int> EventSaveSongToFileFailed;
    public static System.Action<int, int> EventSaveSongToFileSucceed;
    public static System.Action<string, int, int> EventLoadSongFromFileFailed;
    public static System.Action<int, int, float> EventLoadSongFromFileSucceed;
    public static System.Action<int> EventStartLoading;
    public static event System.Action<int, int, Item> EventMonsterLoaded;

    /// <summary>
    /// The default value is LOADING, so touches are ignored until EvEndLoading switches to PLAYING.
    /// </summary>
    private enum EState
    {
        LOADING,
        PLAYING
    }

    /// <summary>
    /// These are cumulative thresholds on a draw from 0 to 99, checked in this order, so each must
    /// not be below the one before; with 25, 50, 75 and 100, each action gets a 25 percent share.
    /// </summary>
    public int _ProbDoNothing = 25;
    public int _ProbChangeMonsterSlot = 50;
    public int _ProbAddMonsterToScene = 75;
    public int _ProbRemoveMonsterFromScene = 100;
    /// <summary>
    /// At or below this many monsters on stage, every random action only tries to add a monster.
    /// </summary>
    public int _RandomMinNumMonsterOnScene = 4;
    public int _RandomNumLoops = 2;

    public AudioSource _SfxMonterGrabbed;
    public string _ReasourcePath;
    public string[] _MonstersPrefabsNames;
    public Item[] _Monsters;
    public static MonsterManager singleton;

    private bool m_bRandomEnabled;
    private MonsterManager.EState m_eState;
    private Dictionary<string, Item> m_vMonsters = new Dictionary<string, Item>();
    /// <summary>
    /// This is kept as a field so the loading coroutine resumes at the next prefab on each frame.
    /// </summary>
    private int m_nCurrentLoadingIndex;
    private int m_nCurrentRandomLoop;
    
    /// <summary>
    /// Counts monsters that hold a slot; it reads every _Monsters entry, so it must not run before
    /// loading has filled them.
    /// </summary>
    public int NumPlayingMonsters
    {
        get
        {
            int result = 0;

            for (int i = 0; i < _Monsters.Length; i++)
            {
                if (_Monsters[i].COSlot)
                {
                    result += 1;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Returns null for a name that is unknown or not loaded yet.
    /// </summary>
    public Item this[string strName]
    {
        get
        {
            if (m_vMonsters.ContainsKey(strName))
            {
                return m_vMonsters[strName];
            }

            return null;
        }
    }

    /// <summary>
    /// Walks the name dictionary, so it counts only monsters loaded so far.
    /// </summary>
    public int NumMonstersOnStage
    {
        get
        {
            int result = 0;
            var vMonstersEnum = m_vMonsters.GetEnumerator();

            while (vMonstersEnum.MoveNext())
            {
                if (vMonstersEnum.Current.Value.IsOnStage)
                {
                    result += 1;
                }
            }

            return result;
        }
    }

    public bool RandomEnabled
    {
        get { return m_bRandomEnabled; }
        set { m_bRandomEnabled = value; }
    }

    private void Awake()
    {
        singleton = this;
        // The array is sized from the names here, but its entries stay null until the loading
        // coroutine instantiates them.
        _Monsters = new Item[_MonstersPrefabsNames.Length];

        DialogStageMenu.EventBtnRandomPressed += EvBtnRandomPressed;
        DialogStageMenu.EventBtnPlayPressed += EvBtnPlayPressed;
        Synchro.EventLoop += EvNextLoop;

        // Na poczatku zostawilem an false, wiec nie jest mozliwe grabowanie potworow
        // dopoki sie nie zaladuja.
        GameInput.IsActive = false;
        GameInput.EventTouchDown += EvTouchDown;
        SongsManager.EventStartRecording += EvStartRecording;
        SongsManager.EventStartPlayingRecordedSong += EvStartPlayingRecordedSong;
        SongsManager.EventSaveSong += SaveSong;
        SongsManager.EventLoadSong += LoadSong;

        FadeScreen.EventEndHiding += EvEndLoading;
    }

    private void OnDestroy()
    {
        DialogStageMenu.EventBtnRandomPressed -= EvBtnRandomPressed;
        DialogStageMenu.EventBtnPlayPressed -= EvBtnPlayPressed;
        Synchro.EventLoop -= EvNextLoop;

        GameInput.EventTouchDown -= EvTouchDown;
        SongsManager.EventStartRecording -= EvStartRecording;
        SongsManager.EventStartPlayingRecordedSong -= EvStartPlayingRecordedSong;
        SongsManager.EventSaveSong -= SaveSong;
        SongsManager.EventLoadSong -= LoadSong;

        FadeScreen.EventEndHiding -= EvEndLoading;
    }

    private void Start()
    {
        StartCoroutine(LoadMonsterFromResourcesProgress());
    }
    
    /// <summary>
    /// Announces the total, waits a frame, then each frame instantiates one prefab from Resources
    /// at _ReasourcePath plus its name, parents it here and reports index, total and Item. Names
    /// must be unique, since Dictionary.Add throws on a repeated key and that ends the coroutine.
    /// </summary>
    private IEnumerator LoadMonsterFromResourcesProgress()
    {
        if (EventStartLoading != null)
        {
            MonsterManager.EventStartLoading(_Monsters.Length);
        }

        yield return null;

        while (m_nCurrentLoadingIndex < _MonstersPrefabsNames.Length)
        {
            _Monsters[m_nCurrentLoadingIndex] = (
                                                Instantiate(
                                                            Resources.Load(_ReasourcePath +
                                                                           _MonstersPrefabsNames[m_nCurrentLoadingIndex])
                                                    ) as GameObject ).GetComponent<Item>();
            _Monsters[m_nCurrentLoadingIndex].transform.parent = transform;
            m_vMonsters.Add(_MonstersPrefabsNames[m_nCurrentLoadingIndex], _Monsters[m_nCurrentLoadingIndex]);

            if (EventMonsterLoaded != null)
            {
                MonsterManager.EventMonsterLoaded(m_nCurrentLoadingIndex, _MonstersPrefabsNames.Length,
                                                  _Monsters[m_nCurrentLoadingIndex]);
            }

            m_nCurrentLoadingIndex += 1;

            yield return null;
        }
    }

    private void EvTouchDown(int nTouchID)
    {
        if (m_eState == EState.PLAYING)
        {
            RaycastHit coHit = new RaycastHit();

            // The ray from the main camera through the touch point has no length limit, and the
            // layer mask 512 restricts which colliders it can hit.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(GameInput.GetPosition(nTouchID)), out coHit, 
                                float.PositiveInfinity, 512))
            {
                coHit.transform.GetComponent<Item>().SetGrabed(true, nTouchID);

                // The sound is started only when idle, so several quick grabs don't restart it.
                if (_SfxMonterGrabbed && !_SfxMonterGrabbed.isPlaying)
                {
                    _SfxMonterGrabbed.Play();
                }
            }
        }
    }

    private void ActionDoNothing()
    {
    }

    /// <summary>
    /// When random mode is on, this counts loops and, every _RandomNumLoops of them, runs one to
    /// three actions against a running stage count. Above the minimum, a draw picks the action:
    /// with the defaults a draw of 60 adds a monster, but if one was already added this round it
    /// falls through to removal. At or below the minimum, only an add is tried. At most one add and
    /// one removal succeed per round.
    /// </summary>
    private void EvNextLoop(int nNumLoops, int timeSampes)
    {
        if (m_bRandomEnabled)
        {
            if (EventRandomNextLoop != null)
            {
                MonsterManager.EventRandomNextLoop(nNumLoops, timeSampes);
            }

            m_nCurrentRandomLoop += 1;

            if (m_nCurrentRandomLoop >= _RandomNumLoops)
            {
                m_nCurrentRandomLoop = 0;

                Item coAddedMonster = null;
                bool bMonsterRemoved = false;
                // This is a local count, adjusted after each successful add or removal so later
                // actions in the same round see the change.
                int nNumMonsterOnScene = NumMonstersOnStage;

                // Integer Range excludes the upper bound, so this yields one, two or three
                // actions.
                int nNumActions = UnityEngine.Random.Range(1, 4);

                for (int i = 0; i < nNumActions; i++)
                {
                    if (nNumMonsterOnScene > _RandomMinNumMonsterOnScene)
                    {
                        int nRand = UnityEngine.Random.Range(0, 100);

                        if (nRand < _ProbDoNothing)
                        {
                            ActionDoNothing();
                        }
                        else if (nRand < _ProbChangeMonsterSlot)
                        {
                            ActionChangeMonsterSlot();
                        }
                        else if (coAddedMonster == null && nRand < _ProbAddMonsterToScene)
                        {
                            coAddedMonster = ActionAddMonsterToScene();

                            if (coAddedMonster != null)
                            {
                                nNumMonsterOnScene += 1;
                            }
                        }
                        else if (!bMonsterRemoved && nRand < _ProbRemoveMonsterFromScene)
                        {
                            // The monster added this round is passed in so it cannot be taken off
                            // again straight away.
                            bMonsterRemoved = ActionRemoveMonsterFromScene(coAddedMonster);

                            if (bMonsterRemoved)
                            {
                                nNumMonsterOnScene -= 1;
                            }
                        }
                    }
                    else if (coAddedMonster == null)
                    {
                        coAddedMonster = ActionAddMonsterToScene();

                        if (coAddedMonster != null)
                        {
                            nNumMonsterOnScene += 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when no monster holds a slot; with a single slot, GetRandSlotExceptOne hands
    /// back the monster's own slot.
    /// </summary>
    private void ActionChangeMonsterSlot()
    {
        List<Item> vOnScreenMonsters = new List<Item>();

        // Lista monsterow obecnych na scenie.
        for (int i = 0; i < _Monsters.Length; i++)
        {
            if (_Monsters[i].COSlot)
            {
                vOnScreenMonsters.Add(_Monsters[i]);
            }
        }

        if (vOnScreenMonsters.Count > 0)
        {
            // Losowanie jednego monsterka z listy monsterow na scenie.
            int nMonsterIndex = UnityEngine.Random.Range(0, vOnScreenMonsters.Count);

            // Losowanie miejsca u wszystkich aktualnych, poza miejscem monsterka, ktory zostanie przeniesiony.
            Slot RandSlot = SlotManager.singleton.GetRandSlotExceptOne(vOnScreenMonsters[nMonsterIndex].COSlot);

            // Slot monsterka, ktory zostanie przeniesiony.
            Slot CoSlot = vOnScreenMonsters[nMonsterIndex].COSlot;

            if (RandSlot.COMonsterOnSlot)
            {
                // To jezeli miejsce u ktorego zostanie zamieniony monster jest okupowane przez 
                // monsterka, to bedzie to wygladalo na wie jak 2 monsterki wymienily sie miejscami.
                // W przypadku gdy miejsce u ktorego przenosimy monsterka jest wolne to 
                // monsterek uciekr od scenki bo tylko mu bralismy jego miejsce
                RandSlot.COMonsterOnSlot.MoveToSlot(CoSlot);
            }

            vOnScreenMonsters[nMonsterIndex].MoveToSlot(RandSlot);
        }
    }

    /// <summary>
    /// Chooses an off-stage monster by a weighted draw on _RandomSongValue, places it on a random
    /// slot and returns it, or returns null when every monster is on stage.
    /// </summary>
    private Item ActionAddMonsterToScene()
    {
        int nTotalSongWeight = 0;
        List<Item> vOffScreenMonsters = new List<Item>();

        // Lista monsterow nieobecnych na scenie.
        for (int i = 0; i < _Monsters.Length; i++)
        {
            if (_Monsters[i].IsOnStage == false)
            {
                vOffScreenMonsters.Add(_Monsters[i]);
                nTotalSongWeight += _Monsters[i]._RandomSongValue;
            }
        }

        if (vOffScreenMonsters.Count > 0)
        {
            // Wagowe losowanie potwora z listy potworow nie na ekranie.
            int nRandSongWeight = UnityEngine.Random.Range(0, nTotalSongWeight);
            int nCurrentWeight = 0;

            for (int i = 0; i < vOffScreenMonsters.Count; i++)
            {
                nCurrentWeight += vOffScreenMonsters[i]._RandomSongValue;

                if (nCurrentWeight > nRandSongWeight)
                {
                    vOffScreenMonsters[i].SetOnSlot(SlotManager.singleton.GetRandSlot());
                    return vOffScreenMonsters[i];
                }
            }


            // Losowanie potworka z listy potworow nie na ekranie.
            int nMonsterIndex = UnityEngine.Random.Range(0, vOffScreenMonsters.Count);

            vOffScreenMonsters[nMonsterIndex].SetOnSlot(SlotManager.singleton.GetRandSlot());

            return vOffScreenMonsters[nMonsterIndex];
        }

        return null;
    }

    /// <summary>
    /// Takes a random on-stage monster other than coAddedMonster off its slot and back to its
    /// initial position, and returns false when no such monster exists.
    /// </summary>
    private bool ActionRemoveMonsterFromScene(Item coAddedMonster)
    {
        List<Item> vOnStageMonsters = new List<Item>();

        // Lista monsterow na scenie.
        for (int i = 0; i < _Monsters.Length; i++)
        {
            if (_Monsters[i].IsOnStage && _Monsters[i] != coAddedMonster)
            {
                vOnStageMonsters.Add(_Monsters[i]);
            }
        }

        if (vOnStageMonsters.Count > 0)
        {
            int nIndex = UnityEngine.Random.Range(0, vOnStageMonsters.Count);

            // Assigning null to the slot never calls ReturnToInitPos, so moving the monster back
            // is left to SetOnInitPos.
            vOnStageMonsters[nIndex].COSlot.COMonsterOnSlot = null;
            vOnStageMonsters[nIndex].SetOnInitPos();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Restarts the loop count on each toggle; turning random mode on adds one monster at once
    /// instead of waiting _RandomNumLoops loops.
    /// </summary>
    private void EvBtnRandomPressed()
    {
        m_nCurrentRandomLoop = 0;
        m_bRandomEnabled = !m_bRandomEnabled;

        if (m_bRandomEnabled)
        {
            ActionAddMonsterToScene();
        }

        if (EventRandomEnabled != null)
        {
            MonsterManager.EventRandomEnabled(m_bRandomEnabled);
        }
    }

    /// <summary>
    /// Pressing play, starting a recording or starting a recorded song each switch random mode off
    /// and tell listeners.
    /// </summary>
    private void EvBtnPlayPressed()
    {
        if (m_bRandomEnabled)
        {
            m_bRandomEnabled = false;
            MonsterManager.EventRandomEnabled(m_bRandomEnabled);
        }
    }

    private void EvStartRecording(float fRecordDeltaTime)
    {
        if (m_bRandomEnabled)
        {
            m_bRandomEnabled = false;
            MonsterManager.EventRandomEnabled(m_bRandomEnabled);
        }
    }

    private void EvStartPlayingRecordedSong(bool bLoop)
    {
        if (m_bRandomEnabled)
        {
            m_bRandomEnabled = false;
            MonsterManager.EventRandomEnabled(m_bRandomEnabled);
        }
    }
        
    /// <summary>
    /// Runs when the loading fade ends and is the only place that switches to PLAYING and reopens
    /// input.
    /// </summary>
    private void EvEndLoading()
    {
        m_eState = EState.PLAYING;

        GameInput.IsActive = true;
        for (int i = 0; i < _Monsters.Length; i++)
        {
            _Monsters[i].PlaySong();
        }                
    }

    /// <summary>
    /// Rebuilds the prefab name list from the names of this object's children, in child order.
    /// </summary>
    public void AssignMonsters()
    {
        _MonstersPrefabsNames = new string[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            _MonstersPrefabsNames[i] = transform.GetChild(i).name;
        }
    }

    public void Reset()
    {
        for (int i = 0; i < _Monsters.Length; i++)
        {
            _Monsters[i].SetOnInitPos();
        }
    }

    public Item GetMaster()
    {
        for (int i = 0; i < _Monsters.Length; i++)
        {
            if (_Monsters[i].master)
            {
                return _Monsters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Points each monster's _Shadow at its child named Plane, or null where there is no such
    /// child.
    /// </summary>
    public void AssignShadows()
    {
        for (int i = 0; i < _Monsters.Length; i++)
        {
            _Monsters[i]._Shadow = _Monsters[i].transform.FindChild("Plane");
        }
    }

    public void PlayAllMonsters()
    {
        for (int i = 0; i < _Monsters.Length; i++)
        {
            _Monsters[i].PlaySong();
        }
    }

    /// <summary>
    /// Writes every monster's SaveSong bytes one after another, in _Monsters order, to a file named
    /// Song_ followed by stage and slot under GetMasterPath; stage 2, slot 1 gives Song_2_1.dat.
    /// Success is reported only after the stream is closed, and any exception, including one from
    /// an Item, goes to the failure callback with its message.
    /// </summary>
    private void SaveSong(int nStageID, int nSlot)
    {
        try
        {
            using (FileStream fs = File.OpenWrite(GetMasterPath () +  "Song_" + nStageID + "_" + nSlot + ".dat"))
            {
                for (int i = 0; i < _Monsters.Length; i++)
                {
                    byte[] bytes = _Monsters[i].SaveSong(nStageID, nSlot);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }

            if (EventSaveSongToFileSucceed != null)
            {
                MonsterManager.EventSaveSongToFileSucceed(nStageID, nSlot);
            }
        }
        catch (Exception ex)
        {
            if (EventSaveSongToFileFailed != null)
            {
                MonsterManager.EventSaveSongToFileFailed(ex.Message, nStageID, nSlot);
            }
        }
    }

    /// <summary>
    /// Splits the file in _Monsters order, where each block is an Int32 sample count followed by
    /// that many 16-byte samples. For counts of 3 and 0, bytes 0 to 3 hold 3, bytes 4 to 51 hold
    /// the 48 data bytes, and bytes 52 to 55 hold 0. A missing or short file throws and is reported
    /// as a failure, although monsters before the bad block have already received their data.
    /// </summary>
    private void LoadSong(int nStageID, int nSlot, float fSongLength)
    {
        try
        {
            byte[] bytes = File.ReadAllBytes(GetMasterPath() + "Song_" + nStageID + "_" + nSlot + ".dat");

            int nReadPos = 0;
            int nSizeOfInt = sizeof(int);
            int nOneSampleSize = sizeof(float) * 4;  // 16 = 4 floaty.
            

            for (int i = 0; i < _Monsters.Length; i++)
            {
                int nNumSamples = BitConverter.ToInt32(bytes, nReadPos);
                byte[] bSongData = new byte[nOneSampleSize * nNumSamples];

                nReadPos += nSizeOfInt;
                Array.Copy(bytes, nReadPos, bSongData, 0, nOneSampleSize * nNumSamples);

                _Monsters[i].LoadSong(nNumSamples, bSongData);

                // Advancing past the data puts nReadPos on the next monster's count.
                nReadPos += bSongData.Length;
            }


            if (EventLoadSongFromFileSucceed != null)
            {
                MonsterManager.EventLoadSongFromFileSucceed(nStageID, nSlot, fSongLength);
            }
        }
        catch (Exception ex)
        {
            if (EventLoadSongFromFileFailed != null)
            {
                MonsterManager.EventLoadSongFromFileFailed(ex.Message, nStageID, nSlot);
            }
        }
    }

    /// <summary>
    /// The trailing slash lets file names be appended directly.
    /// </summary>
    public string GetMasterPath()
    {
        return Application.persistentDataPath + "/";
    }
}
