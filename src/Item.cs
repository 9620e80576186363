/*
 * Drives a draggable on-stage character that plays a looping audio clip and shows a tiled texture
 * animation. When the loading fade ends, it waits a short random delay, falls from _StartPos to
 * its home position and may shake, then waits until a touch grabs it. Dragging moves it with the
 * touch, and releasing it over a slot sends it there; otherwise it walks back home. Entering or
 * leaving a trigger fades its clip volume in or out and starts or stops its animations. While
 * SongsManager records, positions are sampled into a keyframe list, which can be replayed by
 * interpolation, packed into bytes, or kept in PlayerPrefs as JSON.
 */
using UnityEngine;
using Prime31;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Item : MonoBehaviour
{
    /// <summary>
    /// Raised with this item when it arrives on a slot (animated arrival or SetOnSlot). The second
    /// event is raised when it leaves a slot through RemoveFromSlot or ReturnToInitPos; MoveToSlot
    /// raises neither when it frees the previous slot.
    /// </summary>
    public static Action<Item> EventMonsterInTheSlot;
    public static Action<Item> EventMonsterOutFromTheSlot;
    /// <summary>
    /// Raised from the trigger callbacks, so they follow collider overlap rather than slot
    /// assignment.
    /// </summary>
    public static Action EventMonsterEnteredStage;
    public static Action EventMonsterLeftStage;
    
    /// <summary>
    /// Awake sets this to true before subscribing to events. While it is false, MoveToSlot,
    /// SetOnSlot, ReturnToInitPos, SetOnInitPos and PlaySong return without doing anything.
    /// </summary>
    public bool _Enabled = true;
    public bool master;
    /// <summary>
    /// Clip name cross-faded on _AnimBouncing over one second when a trigger is entered.
    /// </summary>
    public string AnimTanca = "Jump";
   
    public Transform _Shadow;               // Transform cienia
    /// <summary>
    /// Start places the object here, and UpdateFalling interpolates from this point down to
    /// m_vInitPosition.
    /// </summary>
    public Vector3 _StartPos;               // Pozycja Startowa obiektu
    public AnimationCurve _AnimFall;        // Animacja krzywej spadania
    public float _FallTime = 0.5f;          // Czas spadania
    public bool _ShakeAfterFall;            // Potrząść po upadku
    public float _ShakeTime = 0.5f;         // Czas potrząsania
    public AnimationCurve _AnimShake;       // Animacja potrząsania skrzywej
    public GameObject _FxClap;              // Obiekt cząstek wystręliwanych przez klaśnięcie
    public MeshRenderer _MonsterRenderer;      // KOmponent plane'a
    public Animation _AnimBouncing;
    /// <summary>
    /// Tile index shown at rest. OnTriggerExit and Start both pass it to SetFrame.
    /// </summary>
    public int _AnimFrameStandBy;           // Numer klatki animacji stania w miejscu
    /// <summary>
    /// Rounded and used as the tile index on every frame while _AnimPlaying is playing.
    /// </summary>
    public float _CurrentFrame;
    /// <summary>
    /// Awake divides 1 by this to get the U step per tile, so it must not be zero.
    /// </summary>
    public int _NumTilesX = 1;              // Ilość tekstur na X-sach     
    public ParticleSystem _ParticleNutki;   // Cząsteczki nutek wylatujących do góry
    public Animation _AnimPlaying;          // Animacja wykorzystywana podczas gry

    [System.Serializable]
    public class AnimData
    {
        public float _Time;
        public float _Value;
    };

    /// <summary>
    /// Passed to Resources.Load in Awake, so it is a path inside a Resources folder with no file
    /// extension.
    /// </summary>
    [AssetPath(typeof(AudioClip), true)]
    public string           _ClipPath;
    public AnimData[]       _AnimPlayingData;
    
    /// <summary>
    /// Usual flow: FALLING, then SHAKING if enabled, then WAITING; GRABBED while dragged;
    /// MOVING_TO_SLOT then ON_SLOT after a drop; MOVING_TO_WAIT then WAITING when sent home;
    /// PLAYING_REC during replay. The field starts at WAITING, the first member.
    /// </summary>
    private enum EState
    {
        WAITING,
        GRABBED,
        MOVING_TO_SLOT,
        ON_SLOT,
        MOVING_TO_WAIT,
        FALLING,
        SHAKING,
        PLAYING_REC
    }
    
    private bool            m_bRecEnabled;                  // Czy monster ma właczone nagrywanie
    private bool            m_bRandomEnabled;               // Czy włączony jest tryb losowy
    private EState          m_eState;                       // Aktualny stan w którym znajduje si monster
    /// <summary>
    /// Counted by EvLoop only while on a slot in random mode. ReturnToInitPos and SetOnInitPos
    /// reset it to zero.
    /// </summary>
    private int             m_nCurrNumLoops;                // Do ilu pętli został w aktualnym miejscu
    /// <summary>
    /// With the default of 2, the second loop event on a slot sends the monster straight home.
    /// </summary>
    public int              _MaxLoopsRandomMode = 2;        // Maksymalna ilośc pętli do przejścia w bezczynności gdy został ustawiony
    public int              _RandomSongValue = 1;           // Z jednego z opisanej listy losujemy wartośc, mnoży się ją później przez ilość wyborów co daje nam długośc utworu.
    /// <summary>
    /// Index of the last keyframe whose time is not after the playback time. It only moves forward
    /// during a replay.
    /// </summary>
    private int             m_nCurrentKeyFrame;             // Aktualna klatka odtwarzania
    private int             m_nCurrentAnimFrame;            // Aktualna klatka animacji
    /// <summary>
    /// Touch handlers ignore every touch ID except the one stored by SetGrabed.
    /// </summary>
    private int             m_nGrabedTouchID = -1;          // Nr dotyku który monetr złapał
    private float           m_fVolume;                      // Głośność z jaką leci utwór
    private float           m_fVolumeTarget;                // Głośność do jakiej dążymy
    private float           m_fTimer;
    private float           m_fLastTimeRec;                 // Ostatni czas rejestracji ramki
    /// <summary>
    /// Also reused as the replay start time: EvStartPlayingRecordedSong overwrites it with the
    /// current time.
    /// </summary>
    private float           m_fFirstTimeRec;                // Pierwszy czas rejestracji wszystkich ramek
    private float           m_fAnimDeltaU;                  // Z przesunięcia tekstury
    /// <summary>
    /// Minimum gap in seconds between sampled keyframes. EvStartRecording replaces it with the
    /// event's value.
    /// </summary>
    private float           m_fRectFrequance = 0.1f;        // Czestotliwość rejestrowania w sek
    
    private Vector3         m_vScreenSpace;                 // Aktualny punkt w screenspace
    private Vector3         m_vOffset;                      // Offset do pozycji dotyku
    /// <summary>
    /// Target point for animated moves. While dragging, it holds the current drag position instead.
    /// </summary>
    private Vector3         m_vPosition;                    // Pozycja końcowa potworka
    private Vector3         m_vInitPosition;                // Pozycja startowa potworka
    private Vector3         m_vInitScale;                   // Pierwotna skala potworka
    private Transform       m_COTransform;                  // Transforma odniesienia do potworka
    private Slot            m_COCurrentSlot;                // Aktualne miejsce do którego zmierza monster
    private Slot            m_COLastSlot;                   // Ostatni slot na którym znajdował się potworek
    private Material        m_COMonsterMaterial;            // Materiał potworka
    private AudioSource     m_COAudio;                      // Ścieżka przypisana do potworka
    private ParticleEmitter [] m_tClapEmitters;             // Emitery cząsteczek wystrzelonych przez klaśnięcie
    
    /// <summary>
    /// LoadSong and LoadSongFromPlayerPrefs replace this whole object rather than clearing it.
    /// </summary>
    private RecSong         m_RecSong = new RecSong();

    /// <summary>
    /// LoadRecSongFromPlayerPrefs expects the decoded JSON object to hold the keyframe list under
    /// the key m_vRecData.
    /// </summary>
    public class RecSong
    {
        public List<RecKeyFrame>    m_vRecData;

        public RecSong()
        {
            m_vRecData = new List<RecKeyFrame>();
        }
    }

    /// <summary>
    /// Position is kept as three separate floats plus the time in seconds since recording began.
    /// SaveSong writes them in the order x, y, z, time.
    /// </summary>
    public class RecKeyFrame
    {
        public RecKeyFrame(Vector3 vPos, float fTime)
        {
            m_fPosX = vPos.x;
            m_fPosY = vPos.y;
            m_fPosZ = vPos.z;
            m_fTime = fTime;
        }

        public RecKeyFrame(float fPosX, float fPosY, float fPosZ, float fTime)
        {
            m_fPosX = fPosX;
            m_fPosY = fPosY;
            m_fPosZ = fPosZ;
            m_fTime = fTime;
        }

        /// <summary>
        /// Used by LoadSong, which fills in the fields after construction.
        /// </summary>
        public RecKeyFrame()
        {
            m_fTime = 0;
        }

        public Vector3 GetPosition()
        {
            return new Vector3(m_fPosX, m_fPosY, m_fPosZ);
        }

        public float       m_fPosX;
        public float       m_fPosY;
        public float       m_fPosZ;
        public float       m_fTime;                      // Czas po jakim rejestruj dane
    }

    /// <summary>
    /// Copies only the local x coordinate; y and z of _StartPos keep their values.
    /// </summary>
    [ContextMenu("Align")]
    void AlignStartPos()
    {
        _StartPos.x = transform.localPosition.x;
    }
    /// <summary>
    /// The setter claims the slot and snaps to it at once. It neither releases a previous slot nor
    /// changes state or raises events, unlike MoveToSlot and SetOnSlot.
    /// </summary>
    public           Slot   COSlot
    {
        get
        {
            return m_COCurrentSlot;
        }
        set
        {
            m_COCurrentSlot = value;
            m_COCurrentSlot.COMonsterOnSlot = this;
            m_vPosition = ManagerSortScale.singleton.GetVecPosZ(m_COCurrentSlot.transform.position);
            m_COTransform.position = m_vPosition;
        }
    }
    public          Slot    COLastSlot
    {
        get
        {
            return m_COLastSlot;
        }
    }

    public bool             IsGrabbed
    {
        get
        {
            return m_eState == EState.GRABBED;
        }
    }
    /// <summary>
    /// Counts the move toward a slot as well as sitting on one. Grabbed, waiting and replaying do
    /// not count.
    /// </summary>
    public bool             IsOnStage
    {
        get
        {
            return m_eState == EState.MOVING_TO_SLOT || m_eState == EState.ON_SLOT;
        }
    }

    public AudioSource      COAudio
    {
        get
        {
            return m_COAudio;
        }
        set
        {
            m_COAudio = value;
        }
    }

    void Awake()
    {
        // Cached first, because the later steps and every update read the cached transform.
        m_COTransform = transform;
        m_vPosition = m_COTransform.position;
        m_COAudio = audio;


        // The loaded clip is assigned before Start, so PlaySong can play it right after loading.
        m_COAudio.clip = Resources.Load(_ClipPath, typeof(AudioClip)) as AudioClip;

        if (_FxClap)
        {
            m_tClapEmitters = _FxClap.GetComponentsInChildren<ParticleEmitter>();
        }

        // Wylicznie tekstury na animacje kierunkową
        m_fAnimDeltaU = 1.0f / _NumTilesX;
        // Renderer.material returns this renderer's own material instance, so SetFrame's texture
        // offset changes only this monster.
        m_COMonsterMaterial = _MonsterRenderer.material;

        _Enabled = true;

        // Always true here because of the line above. The SongsManager, MonsterManager and
        // FadeScreen subscriptions are undone in OnDestroy.
        if (_Enabled)
        {
            SongsManager.EventStartRecording += EvStartRecording;
            SongsManager.EventStopRecording += EvStopRecording;
            SongsManager.EventStartPlayingRecordedSong += EvStartPlayingRecordedSong;
            SongsManager.EventStopPlayingRecordedSong += EvStopPlayingRecordedSong;

            MonsterManager.EventRandomNextLoop += EvLoop;
            MonsterManager.EventRandomEnabled += EvRandomEnabled;

            FadeScreen.EventEndHiding += EvEndLoading;
        }
    }
    /// <summary>
    /// Mirrors the subscriptions in Awake, SetGrabed and EnableFxClap, so destroyed monsters
    /// receive no static events.
    /// </summary>
    void OnDestroy()
    {
        MonsterManager.EventRandomNextLoop -= EvLoop;
        MonsterManager.EventRandomEnabled -= EvRandomEnabled;

        // Clap emitters being on means the clap handler is still subscribed.
        if (_FxClap && m_tClapEmitters.Length > 0 && m_tClapEmitters[0].emit)
        {
            Synchro.EventClapEnabled -= EvClapDisabled;
        }
        // Touch handlers are subscribed only between SetGrabed and their removal, so they are
        // removed here only in that state.
        if (m_eState == EState.GRABBED)
        {
            GameInput.EventTouchUp -= EvTouchUp;
            GameInput.EventTouchPressed -= EvTouchPressed;
        }

        SongsManager.EventStartRecording -= EvStartRecording;
        SongsManager.EventStopRecording -= EvStopRecording;
        SongsManager.EventStartPlayingRecordedSong -= EvStartPlayingRecordedSong;
        SongsManager.EventStopPlayingRecordedSong -= EvStopPlayingRecordedSong;

        FadeScreen.EventEndHiding -= EvEndLoading;
    }
    // Use this for initialization
    void Start()
    {
        // Needs ManagerSortScale.singleton to exist. The home position gets its depth from that
        // manager, and the object then sits at _StartPos until EvEndLoading starts the fall.
        m_fVolume = 0;
        m_fVolumeTarget = 0.0f;
        m_vPosition.z = ManagerSortScale.singleton.GetPosZ(m_vPosition);
        m_vInitPosition = m_vPosition;
        m_vInitScale = m_COTransform.localScale;
        m_COTransform.position = _StartPos;
        SetFrame(_AnimFrameStandBy);
      
        if (!_Enabled)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Recording is sampled here only during automatic moves. Drags sample in EvTouchPressed,
        // and slot changes sample in their own methods.
        switch (m_eState)
        {
            case EState.WAITING:
                break;

            case EState.GRABBED:
                break;

            case EState.MOVING_TO_SLOT:
                UpdateMovingToSlot();
                if (m_bRecEnabled)
                {
                    UpdateRec();
                }
                break;

            case EState.ON_SLOT:
                break;

            case EState.MOVING_TO_WAIT:
                UpdateMovingToWait();
                if (m_bRecEnabled)
                {
                    UpdateRec();
                }
                break;
            case EState.FALLING:
                UpdateFalling();
                break;
            case EState.SHAKING:
                UpdateShaking();
                break;

            case EState.PLAYING_REC:
                UpdatePlayingRec();
                break;
        }

        if (_AnimPlaying && _AnimPlaying.isPlaying)
        {
            // An animation clip can drive _CurrentFrame, and the rounded value picks the texture
            // tile.
            if (Mathf.RoundToInt(_CurrentFrame) != m_nCurrentAnimFrame)
                m_nCurrentAnimFrame = Mathf.RoundToInt(_CurrentFrame);
            SetFrame(m_nCurrentAnimFrame);
        }

        // Snapping to zero stops the lerp below from leaving a long, nearly silent tail.
        if (m_fVolumeTarget == 0.0f && m_fVolume < 0.1f)
        {
            m_fVolume = 0.0f;
        }

        if (m_COAudio.isPlaying)
        {
            // A factor of 0.2 per frame fades from 0 toward 1 through 0.2, 0.36, 0.488 and so on,
            // so fade speed depends on frame rate.
            m_fVolume = Mathf.Lerp(m_fVolume, m_fVolumeTarget, 0.2f);
            m_COAudio.volume = m_fVolume;

        
        }
    }

    /// <summary>
    /// A frame longer than 0.1 s counts as 0.033 s, so a hitch right after loading cannot skip the
    /// fall. With _FallTime 0.5 and the timer at 0.25, the curve is evaluated at 0.5.
    /// </summary>
    void UpdateFalling()
    {
      

        if (Time.deltaTime < 0.1)
        {
            m_fTimer += Time.deltaTime;
        }
        else
        {
            m_fTimer += 0.033f;
        }

        if (m_fTimer < _FallTime)
        {
            m_COTransform.position = Vector3.Lerp(_StartPos, m_vInitPosition, _AnimFall.Evaluate(m_fTimer / _FallTime));
        }
        else
        {
            // The timer is reset so that shaking, if it follows, starts from zero.
            m_fTimer = 0.0f;
            m_COTransform.position = m_vInitPosition;

            if (_ShakeAfterFall)
            {
                m_eState = EState.SHAKING;
            }
            else
            {
                m_eState = EState.WAITING;
            }
        }
    }

    /// <summary>
    /// A drag is dropped on pause and the object sent home, because the matching touch-up may never
    /// arrive.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause && m_eState == EState.GRABBED)
        {
            ReturnToInitPos();
            GameInput.EventTouchUp -= EvTouchUp;
            GameInput.EventTouchPressed -= EvTouchPressed;
        }

    }
    /// <summary>
    /// Uses the same clamped timer as UpdateFalling. A curve value of 1 gives the original scale,
    /// and the scale is restored exactly at the end.
    /// </summary>
    void UpdateShaking()
    {
        if (Time.deltaTime < 0.1)
        {
            m_fTimer += Time.deltaTime;
        }
        else
        {
            m_fTimer += 0.033f;
        }

        if (m_fTimer < _ShakeTime)
        {
            m_COTransform.localScale = _AnimShake.Evaluate(m_fTimer / _ShakeTime) * m_vInitScale;
        }
        else
        {
            m_fTimer = 0.0f;
            m_COTransform.localScale = m_vInitScale;
            m_eState = EState.WAITING;
        }
    }

    /// <summary>
    /// Moves 0.4 units per frame, not scaled by time. Vector3.MoveTowards returns the target itself
    /// once it is within that distance, so the equality test does succeed and the event fires once.
    /// </summary>
    void UpdateMovingToSlot()
    {
        m_COTransform.position = Vector3.MoveTowards(m_COTransform.position, m_vPosition, 0.4f);

        if (m_COTransform.position == m_vPosition)
        {
            m_eState = EState.ON_SLOT;

            if (EventMonsterInTheSlot != null)
            {
                EventMonsterInTheSlot(this);
            }
        }
    }

    /// <summary>
    /// Moves faster than the move to a slot and raises no event when it arrives.
    /// </summary>
    void UpdateMovingToWait()
    {
        m_COTransform.position = Vector3.MoveTowards(m_COTransform.position, m_vPosition, 0.6f);
        if (m_COTransform.position == m_vPosition)
        {
            m_eState = EState.WAITING;
        }
    }

    /// <summary>
    /// Example with a frequency of 0.1: last sample at 2.00, so a frame at 2.05 is skipped and a
    /// frame at 2.12 adds a key stamped 2.12 minus the first time.
    /// </summary>
    void UpdateRec()
    {
        if (Time.time - m_fLastTimeRec >= m_fRectFrequance)
        {
            m_RecSong.m_vRecData.Add(new RecKeyFrame(m_COTransform.position, Time.time - m_fFirstTimeRec));
            m_fLastTimeRec = Time.time;
        }
    }

    void UpdatePlayingRec()
    {
        float fPlayTime = Time.time - m_fFirstTimeRec;
        // After this loop, key k+1 (if it exists) is later than the play time, so the divisor
        // below is positive whenever key k is not later than it.
        while (m_nCurrentKeyFrame + 1 < m_RecSong.m_vRecData.Count &&
            m_RecSong.m_vRecData[m_nCurrentKeyFrame + 1].m_fTime <= fPlayTime)
        {
            m_nCurrentKeyFrame++;
        }

        // Replay needs a following key to interpolate toward. Reaching the last key ends the
        // replay.
        if (m_nCurrentKeyFrame < m_RecSong.m_vRecData.Count - 1)
        {
            if (fPlayTime > 0)
            {

                // Example: key A at 0.0 and key B at 0.2, play time 0.05, so the position is 25%
                // of the way from A to B.
                m_vPosition = Vector3.Lerp(m_RecSong.m_vRecData[m_nCurrentKeyFrame].GetPosition(),
                                           m_RecSong.m_vRecData[m_nCurrentKeyFrame + 1].GetPosition(),
                                           (fPlayTime - m_RecSong.m_vRecData[m_nCurrentKeyFrame].m_fTime) /
                                           (m_RecSong.m_vRecData[m_nCurrentKeyFrame + 1].m_fTime - m_RecSong.m_vRecData[m_nCurrentKeyFrame].m_fTime));
                m_COTransform.position = m_vPosition;
            }
        }
        else
        {
            // Sends the monster home, because the state is still PLAYING_REC.
            EvStopPlayingRecordedSong();
        }
    }

    /// <summary>
    /// One-shot handler: on the first Synchro.EventClapEnabled after EnableFxClap, it unsubscribes
    /// itself and switches every clap emitter off.
    /// </summary>
    void EvClapDisabled()
    {
        Synchro.EventClapEnabled -= EvClapDisabled;

        for (int i = 0; i < m_tClapEmitters.Length; ++i)
        {
            m_tClapEmitters[i].emit = false;
        }

    }

    /// <summary>
    /// Only counts loops while the monster sits on a slot in random mode. On reaching
    /// _MaxLoopsRandomMode, it is snapped home and silenced.
    /// </summary>
    void EvLoop(int nNumLoops, int nTimeSamples)
    {
        if (m_eState == EState.ON_SLOT && m_bRandomEnabled)
        {
            m_nCurrNumLoops++;

            if (m_nCurrNumLoops >= _MaxLoopsRandomMode)
            {
                SetOnInitPos();
            }
            
        }
    }

    /// <summary>
    /// Turning random mode on restarts the loop count. Turning it off keeps the count but stops
    /// EvLoop from acting.
    /// </summary>
    void EvRandomEnabled(bool bEnabled)
    {
        m_bRandomEnabled = bEnabled;

        if (m_bRandomEnabled)
        {
            m_nCurrNumLoops = 0;
        }
    }

    void EvTouchPressed(int nTouchID)
    {
        if (nTouchID == m_nGrabedTouchID)
        {
            // Shadow offset in world scale. Depth sorting is applied to the shadow point, and the
            // offset is then taken away again.
            Vector3 _shadow_offset = Vector3.Scale(_Shadow.localPosition, m_COTransform.localScale);
            // Screen depth for the unprojection: the distance from the camera to the current drag
            // point.
            m_vScreenSpace.z = (m_vPosition - Camera.main.transform.position).magnitude;

            Vector3 vMPos = new Vector3(GameInput.GetPosition(m_nGrabedTouchID).x, GameInput.GetPosition(m_nGrabedTouchID).y, m_vScreenSpace.z);
            // m_vOffset, set in SetGrabed, keeps the grab point under the finger instead of
            // jumping the pivot to it.
            m_vPosition = Camera.main.ScreenToWorldPoint(vMPos) + m_vOffset;

            m_vPosition += _shadow_offset;
            m_vPosition = ManagerSortScale.singleton.GetVecPosZ2(m_vPosition);
            m_vPosition = ManagerSortScale.singleton.GetVecPosZ(m_vPosition);
            m_vPosition -= _shadow_offset;

            // A point at or in front of the near clip plane is rejected, and the previous position
            // is kept.
            if (m_vPosition.z > (Camera.main.nearClipPlane + Camera.main.transform.position.z))
            {
                m_COTransform.position = m_vPosition;
            }
            else
            {
                m_vPosition = m_COTransform.position;
            }

            m_COTransform.position = m_vPosition;

            if (m_bRecEnabled)
            {
                UpdateRec();
            }
        }
    }
    void EvTouchUp(int nTouchID)
    {
        if (nTouchID == m_nGrabedTouchID)
        {
            // Both points are projected to screen space so that each can be cast as a ray from the
            // camera.
            Vector3 vPos = Camera.main.WorldToScreenPoint(m_COTransform.position);
            Vector3 vShadow = Camera.main.WorldToScreenPoint(_Shadow.position);
            RaycastHit cpHit;

            // The shadow is tested first and the body second; either hit with a collider in mask
            // 256 counts as a drop target.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(vShadow), out cpHit, float.PositiveInfinity, 256) ||
                Physics.Raycast(Camera.main.ScreenPointToRay(vPos), out cpHit, float.PositiveInfinity, 256))
            {
                Slot coSlot = cpHit.transform.GetComponent<Slot>();

                // If the target slot is taken and this monster came from a slot, the occupant is
                // swapped onto that slot. With no last slot, the slot's setter sends the occupant
                // home as it is rewritten to this monster.
                if (coSlot.COMonsterOnSlot != null && m_COLastSlot != null)
                {
                    coSlot.COMonsterOnSlot.MoveToSlot(m_COLastSlot);
                }

                // The slot taken at grab time was already released by RemoveFromSlot, so only the
                // new slot is claimed here.
                m_COCurrentSlot = coSlot;
                m_COCurrentSlot.COMonsterOnSlot = this;
                // The shadow offset is subtracted so that the shadow, not the pivot, lands on the
                // slot's point.
                m_vPosition = ManagerSortScale.singleton.GetVecPosOnSlot(cpHit.transform.position) - Vector3.Scale(_Shadow.localPosition, m_COTransform.localScale);
                m_eState = EState.MOVING_TO_SLOT;
            }
            else
            {
              
                ReturnToInitPos();
            }

            // Handlers are removed on every release of the grabbed touch, whether or not a slot
            // was hit.
            GameInput.EventTouchUp -= EvTouchUp;
            GameInput.EventTouchPressed -= EvTouchPressed;
        }
    }

    /// <summary>
    /// The list always starts with a key at time 0 at the current position, so a replay has a start
    /// point even if nothing moves.
    /// </summary>
    void EvStartRecording(float fRecFrequance)
    {
        m_fRectFrequance = fRecFrequance;
        m_RecSong.m_vRecData.Clear();
        m_bRecEnabled = true;
        m_fLastTimeRec = Time.time;
        m_fFirstTimeRec = m_fLastTimeRec;
        m_RecSong.m_vRecData.Add(new RecKeyFrame(m_COTransform.position, 0.0f));
    }

    /// <summary>
    /// A closing key at the elapsed time gives the replay its length. Any drag is then cancelled
    /// and the monster sent home.
    /// </summary>
    void EvStopRecording(float fSongLength)
    {
        m_bRecEnabled = false;
        m_RecSong.m_vRecData.Add(new RecKeyFrame(m_COTransform.position, Time.time - m_fFirstTimeRec));

        ReturnToInitPos();
        GameInput.EventTouchUp -= EvTouchUp;
        GameInput.EventTouchPressed -= EvTouchPressed;
    }

    /// <summary>
    /// Recording is stopped first so its closing key is added. At least two keys are needed,
    /// because UpdatePlayingRec interpolates between pairs.
    /// </summary>
    void EvStartPlayingRecordedSong(bool bLoopEnabled)
    {
        if (m_bRecEnabled)
        {
            EvStopRecording(0.0f);
        }

        if (m_RecSong.m_vRecData.Count > 1)
        {
            RemoveFromSlot();
            // A drag in progress ends here, so its touches cannot move the replaying monster.
            GameInput.EventTouchUp -= EvTouchUp;
            GameInput.EventTouchPressed -= EvTouchPressed;
            m_eState = EState.PLAYING_REC;
            m_COTransform.position = m_RecSong.m_vRecData[0].GetPosition();
            m_vPosition = m_RecSong.m_vRecData[0].GetPosition();
            // Playback time counts from zero at this moment, matching the recorded key times.
            m_fFirstTimeRec = Time.time;
            m_nCurrentKeyFrame = 0;
        }
    }

    /// <summary>
    /// Only acts during a replay, so this broadcast does not disturb other states.
    /// </summary>
    void EvStopPlayingRecordedSong()
    {
        if (m_eState == EState.PLAYING_REC)
        {
            ReturnToInitPos();
        }
    }

    /// <summary>
    /// Any collider entering raises the volume target to full. The playing animation is then jumped
    /// to the clip's current audio time, so the two stay in step.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        m_fVolumeTarget = 1.0f;

        if (_AnimBouncing)
        {
            _AnimBouncing.CrossFade(AnimTanca, 1.0f);
        }

        if (_AnimPlaying && _AnimPlaying.clip != null)
        {
            _AnimPlaying[_AnimPlaying.clip.name].time = m_COAudio.time;
            _AnimPlaying.Play();
        }

        if (_ParticleNutki)
        {
            _ParticleNutki.emissionRate = 1;
        }

        // Children with a StartAnimate method receive it; the option means no receiver is
        // required.
        gameObject.BroadcastMessage("StartAnimate", SendMessageOptions.DontRequireReceiver);

        if (EventMonsterEnteredStage != null)
        {
            EventMonsterEnteredStage();
        }
    }

    /// <summary>
    /// Reverses OnTriggerEnter: the volume target drops to zero and the tile animation rests on the
    /// stand-by frame.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        m_fVolumeTarget = 0.0f;

        if (_AnimPlaying && _AnimPlaying.clip != null)
        {
            _AnimPlaying.Stop();
            m_nCurrentAnimFrame = _AnimFrameStandBy;
            SetFrame(_AnimFrameStandBy);
        }

        if (_ParticleNutki)
        {
            _ParticleNutki.emissionRate = 0;
        }

        if (_AnimBouncing)
        {
            _AnimBouncing.CrossFade("Stop", 0.2f);
        }

        gameObject.BroadcastMessage("StopAnimate", SendMessageOptions.DontRequireReceiver);

        if (EventMonsterLeftStage != null)
        {
            EventMonsterLeftStage();
        }
    }

    void SetFrame(int nFrame)
    {
        if (m_COMonsterMaterial)
        {
            // Example with 4 tiles: the U step is 0.25, so frame 3 shifts the texture by 0.75.
            m_COMonsterMaterial.SetTextureOffset("_MainTex", new Vector2(nFrame * m_fAnimDeltaU, 0));
        }
    }

    /// <summary>
    /// Animated move used when another monster is swapped out in EvTouchUp. It releases the current
    /// slot without raising the leave event.
    /// </summary>
    public void MoveToSlot(Slot coSlot)
    {
        if (!_Enabled)
        {
            return;
        }

        if (m_COCurrentSlot)
        {
            m_COCurrentSlot.COMonsterOnSlot = null;
        }

        m_COCurrentSlot = coSlot;
        m_COCurrentSlot.COMonsterOnSlot = this;
        // Same shadow-based placement as a drop in EvTouchUp.
        m_vPosition = ManagerSortScale.singleton.GetVecPosOnSlot(m_COCurrentSlot.transform.position) - Vector3.Scale(_Shadow.localPosition, m_COTransform.localScale);
        m_eState = EState.MOVING_TO_SLOT;

        if (m_bRecEnabled)
        {
            UpdateRec();
        }
    }

    /// <summary>
    /// Instant placement. The monster is put on the slot at full volume right away rather than
    /// fading in, and the arrival event is raised immediately.
    /// </summary>
    public void SetOnSlot(Slot coSlot)
    {
        if (!_Enabled)
        {
            return;
        }

        if (m_COCurrentSlot)
        {
            m_COCurrentSlot.COMonsterOnSlot = null;
        }

        m_COCurrentSlot = coSlot;
        m_COCurrentSlot.COMonsterOnSlot = this;
        m_vPosition = ManagerSortScale.singleton.GetVecPosOnSlot(m_COCurrentSlot.transform.position) - Vector3.Scale(_Shadow.localPosition, m_COTransform.localScale);
        m_COTransform.position = m_vPosition;
        m_eState = EState.ON_SLOT;
        m_fVolumeTarget = 1.0f;

        m_fVolume = m_fVolumeTarget;
        // The volume is scaled by Synchro.singleton.GetWaga for this y position.
        m_COAudio.volume = m_fVolume * Synchro.singleton.GetWaga(m_vPosition.y);

        if (EventMonsterInTheSlot != null)
        {
            EventMonsterInTheSlot(this);
        }

        if (m_bRecEnabled)
        {
            UpdateRec();
        }
    }

    /// <summary>
    /// Animated return home. The depth is recomputed from ManagerSortScale each time.
    /// </summary>
    public void ReturnToInitPos()
    {
        // Does nothing when already waiting or heading back. The out-of-slot event fires only
        // when a slot is left here: a grab has already left its slot.
        if (_Enabled && m_eState != EState.WAITING && m_eState != EState.MOVING_TO_WAIT)
        {
            m_vPosition = m_vInitPosition;
            m_vPosition.z = ManagerSortScale.singleton.GetPosZ(m_vPosition);
            // Unity's object-to-bool conversion records whether a slot was held before it is
            // cleared below.
            bool bLeftSlot = m_COCurrentSlot;

            if (m_COCurrentSlot)
            {
                m_COCurrentSlot.COMonsterOnSlot = null;
                m_COCurrentSlot = null;
            }

            // Clearing the last slot means a later EvTouchUp will not swap another monster into it
            // until SetGrabed stores a new one.
            m_COLastSlot = null;
            m_eState = EState.MOVING_TO_WAIT;
            m_nCurrNumLoops = 0;

            if (bLeftSlot && EventMonsterOutFromTheSlot != null)
            {
                EventMonsterOutFromTheSlot(this);
            }

            if (m_bRecEnabled)
            {
                UpdateRec();
            }
        }
    }

    /// <summary>
    /// Instant return used by random mode: the monster is placed home, silenced, and removed from
    /// its slot, which raises the leave event.
    /// </summary>
    public void SetOnInitPos()
    {
        if (_Enabled && m_eState != EState.WAITING && m_eState != EState.MOVING_TO_WAIT)
        {
            m_vPosition = m_vInitPosition;
            m_vPosition.z = ManagerSortScale.singleton.GetPosZ(m_vPosition);
            m_COTransform.position = m_vPosition;
            m_eState = EState.WAITING;
            m_nCurrNumLoops = 0;
            m_COLastSlot = null;
            RemoveFromSlot();

            m_fVolumeTarget = 0.0f;
            m_fVolume = 0.0f;
            m_COAudio.volume = m_fVolume;

            if (m_bRecEnabled)
            {
                UpdateRec();
            }
        }
    }


    /// <summary>
    /// Ignored while shaking, already grabbed or replaying. Passing false does nothing.
    /// </summary>
    public void SetGrabed(bool bGrabed, int nTouchID)
    {

        if (bGrabed && m_eState != EState.SHAKING && m_eState != EState.GRABBED && m_eState != EState.PLAYING_REC)
        {
            m_eState = EState.GRABBED;
            m_nGrabedTouchID = nTouchID;
            GameInput.EventTouchUp += EvTouchUp;
            GameInput.EventTouchPressed += EvTouchPressed;
            // The slot is remembered before release, so a drop on an occupied slot can send its
            // occupant here.
            m_COLastSlot = m_COCurrentSlot;
            RemoveFromSlot();
            m_vScreenSpace = Camera.main.WorldToScreenPoint(m_vPosition);
            // Offset from the touch's world point (at the object's screen depth) to the object.
            // EvTouchPressed adds it back on each move.
            m_vOffset = m_vPosition - Camera.main.ScreenToWorldPoint(new Vector3(GameInput.GetPosition(m_nGrabedTouchID).x, GameInput.GetPosition(m_nGrabedTouchID).y, m_vScreenSpace.z));

            if (m_bRecEnabled)
            {
                UpdateRec();
            }
        }
    }

    /// <summary>
    /// Coroutine that seeks the clip to a sample position while muted for one frame, then restores
    /// the previous volume.
    /// </summary>
    public IEnumerator MuteForOneFrame(int timeSamples)
    {
        float volume = m_COAudio.volume;
        m_COAudio.volume = 0.0f;
        m_COAudio.timeSamples = timeSamples;
        yield return null;
        m_COAudio.volume = volume;
    }

    /// <summary>
    /// Emitters stay on until the next Synchro.EventClapEnabled, when EvClapDisabled turns them
    /// off.
    /// </summary>
    public void EnableFxClap()
    {
        if (_FxClap)
        {
            Synchro.EventClapEnabled += EvClapDisabled;

            for (int i = 0; i < m_tClapEmitters.Length; ++i)
            {
                m_tClapEmitters[i].emit = true;
            }
        }
    }

    /// <summary>
    /// Releases the slot and raises the leave event only if a slot was held, so repeated calls are
    /// harmless.
    /// </summary>
    void RemoveFromSlot()
    {
        if (m_COCurrentSlot)
        {
            m_COCurrentSlot.COMonsterOnSlot = null;
            m_COCurrentSlot = null;

            if (EventMonsterOutFromTheSlot != null)
            {
                EventMonsterOutFromTheSlot(this);
            }
        }
    }

    public byte[] SaveSong(int nStageID, int nSlot)
    {


        // Layout: a 4-byte count, then 16 bytes per key in the order x, y, z, time, using
        // BitConverter's native byte order. Three keys give 4 + 48 = 52 bytes.
        byte[] data = new byte[4 + 4 * 4 * m_RecSong.m_vRecData.Count];

        int nCurrIndex = 0;

        byte[] pom = System.BitConverter.GetBytes(m_RecSong.m_vRecData.Count);
        pom.CopyTo(data, nCurrIndex);
        nCurrIndex += pom.Length;

        for (int i = 0; i < m_RecSong.m_vRecData.Count; ++i)
        {
            pom = System.BitConverter.GetBytes(m_RecSong.m_vRecData[i].m_fPosX);
            pom.CopyTo(data, nCurrIndex);
            nCurrIndex += pom.Length;

            pom = System.BitConverter.GetBytes(m_RecSong.m_vRecData[i].m_fPosY);
            pom.CopyTo(data, nCurrIndex);
            nCurrIndex += pom.Length;

            pom = System.BitConverter.GetBytes(m_RecSong.m_vRecData[i].m_fPosZ);
            pom.CopyTo(data, nCurrIndex);
            nCurrIndex += pom.Length;

            pom = System.BitConverter.GetBytes(m_RecSong.m_vRecData[i].m_fTime);
            pom.CopyTo(data, nCurrIndex);
            nCurrIndex += pom.Length;
            
        }

        return data;
    }

    /// <summary>
    /// Reads floats from offset 0, so data must start at the first key and not at SaveSong's count
    /// prefix. The count is passed separately. The current recording is replaced.
    /// </summary>
    public void LoadSong(int nNumRecords, byte[] data)
    {
        m_RecSong = new RecSong();
        int sizeof_float = 4;
        int nCurrIndex = 0;
        
        // Each record uses four consecutive floats, 16 bytes, in the same order that SaveSong
        // writes.
        for (int i = 0; i < nNumRecords; ++i)
        {
            RecKeyFrame tKeyFrame = new RecKeyFrame();
            
            tKeyFrame.m_fPosX = System.BitConverter.ToSingle(data, nCurrIndex);
            nCurrIndex += sizeof_float;

            tKeyFrame.m_fPosY = System.BitConverter.ToSingle(data, nCurrIndex);
            nCurrIndex += sizeof_float;

            tKeyFrame.m_fPosZ = System.BitConverter.ToSingle(data, nCurrIndex);
            nCurrIndex += sizeof_float;

            tKeyFrame.m_fTime = System.BitConverter.ToSingle(data, nCurrIndex);
            nCurrIndex += sizeof_float;

            m_RecSong.m_vRecData.Add(tKeyFrame);
        }
    }

    /// <summary>
    /// An empty recording is saved as an empty string, which LoadRecSongFromPlayerPrefs treats as
    /// no song.
    /// </summary>
    void SaveSongToPlayerPrefs(int nStageID, int nSlot)
    {
        string name = base.name + "_" + nStageID + "_" + nSlot;

        if (m_RecSong.m_vRecData.Count > 0)
        {
            SaveRecSongToPlayerPrefs(name + gameObject.name, m_RecSong);
        }
        else
        {
            SaveRecSongToPlayerPrefs(name + gameObject.name, null);
        }
    }

    void LoadSongFromPlayerPrefs(int nStageID, int nSlot)
    {
        string name = base.name + "_" + nStageID + "_" + nSlot;

        RecSong tRec = LoadRecSongFromPlayerPrefs(name + gameObject.name);
        // When nothing is stored, the current recording is kept.
        if (tRec != null)
        {
            m_RecSong = tRec;
        }
    }

    /// <summary>
    /// A null value stores an empty string under the key.
    /// </summary>
    void SaveRecSongToPlayerPrefs(string name, System.Object value)
    {
        string data = string.Empty;
        if (value != null)
        {
            data = Json.jsonEncode(value);
        }

        PlayerPrefs.SetString(name, data);
    }

    /// <summary>
    /// Returns null for a missing or empty entry. Convert.ToSingle accepts whatever numeric type
    /// the JSON decoder produced.
    /// </summary>
    RecSong LoadRecSongFromPlayerPrefs(string name)
    {
        string data = PlayerPrefs.GetString(name, string.Empty);
        if (data == string.Empty)
        {
            return null;
        }

        RecSong value = new RecSong();

        Dictionary<string, object> dict = Json.jsonDecode(data) as Dictionary<string, object>;
        List<object> vKeyFrames = dict["m_vRecData"] as List<object>;
        for (int i = 0; i < vKeyFrames.Count; i++)
        {
            Dictionary<string, object> vKeyFrame = vKeyFrames[i] as Dictionary<string, object>;
            value.m_vRecData.Add(new RecKeyFrame(Convert.ToSingle(vKeyFrame["m_fPosX"]),
                                     Convert.ToSingle(vKeyFrame["m_fPosY"]),
                                     Convert.ToSingle(vKeyFrame["m_fPosZ"]),
                                     Convert.ToSingle(vKeyFrame["m_fTime"])));
        }

        return value;
    }
    /// <summary>
    /// Stores any object as XML text in PlayerPrefs. A null value stores an empty string.
    /// </summary>
    public static void SaveObject(string name, System.Object value)
    {
        string data = string.Empty;

        if (value != null)
        {
            var xmlSer = new XmlSerializer(value.GetType());
            using (var memoryStream = new MemoryStream())
            {
                xmlSer.Serialize(memoryStream, value);
                // The serializer writes UTF-8, so it is read back as UTF-8.
                data = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        PlayerPrefs.SetString(name, data);
    }

    /// <summary>
    /// Returns null for a missing or empty entry. Otherwise the caller casts the result to the
    /// requested type.
    /// </summary>
    public static System.Object LoadObject(string name, System.Type type)
    {
        string data = PlayerPrefs.GetString(name, string.Empty);

        if (data == string.Empty)
        {
            return null;
        }

        var xmlSer = new XmlSerializer(type);
        System.Object obj = null;
        using (TextReader reader = new StringReader(data))
        {
            obj = xmlSer.Deserialize(reader);
        }

        return obj;
    }

    /// <summary>
    /// Editor menu action that works only when exactly one ManagerSortScale exists; otherwise it
    /// prints a message and leaves the position unchanged.
    /// </summary>
    [ContextMenu("Update Pos Z")]
    public void UpdatePosZ()
    {
        object[] COObject = FindObjectsOfType(typeof(ManagerSortScale));

        if (COObject.Length > 1)
        {
            print("Jest Kilka Skryptow ManagerSortScale");

            foreach (ManagerSortScale managerSortScale in COObject)
            {
                print("W obiekcie " + managerSortScale.name);
            }
        }
        else if (COObject.Length == 0)
        {
            print("Brakuje skryptu skryptu ManagerSortScale");
        }
        else
        {
            // Only z is replaced, with the depth the manager computes for this position.
            Vector3 vNewPos = transform.position;
            vNewPos.z = (COObject[0] as ManagerSortScale).EditorGetPosZ(transform.position);

            transform.position = vNewPos;
        }
    }

    /// <summary>
    /// Starts the clip at the volume last set. The volume fades toward its target only while the
    /// clip is playing.
    /// </summary>
    public void PlaySong()
    {
        if (_Enabled)
        {
            COAudio.Play();
        }
    }

    /// <summary>
    /// Raised when the loading fade finishes, and it starts the fall.
    /// </summary>
    void EvEndLoading()
    {
        StartCoroutine(StartFalling());
    }

    /// <summary>
    /// Each instance waits its own random delay of 0.1 to 0.5 s, then UpdateFalling takes over.
    /// </summary>
    IEnumerator StartFalling()
    {
        
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.5f));
        m_eState = EState.FALLING;
    }

    [ContextMenu("Copy Pos To Start Pos")]
    public void CopyPosToStart()
    {
        _StartPos = transform.position;
    }

    /// <summary>
    /// Green marks the shadow point used for slot placement and blue marks the pivot. The gap
    /// between them is the offset subtracted when placing.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(_Shadow.position, 0.1f);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(transform.position, 0.1f);
    }
}
