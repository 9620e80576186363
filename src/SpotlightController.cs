using UnityEngine;

/// <summary>
/// To jest skrypt odpowiedzialny za oswietlenie, kiedy naciesnie sie kolumne,
/// jesli uruchomimy techno i nacisniemy w kom dajemy sie nam swiatla
/// </summary>
public class SpotlightController : MonoBehaviour
{
    public Vector3     _RotMin;            // Minimalny kat o ktory moga sie odchylic
    public Vector3     _RotMax;            // maksymalny
    public float       _RotateTime;        // czas wygladzania obrotu
    public float       _Interval = 0.44f;  // co ile zmienia kat i kolor
    public float       _AlphaMin;          // minimalny aplha mozliwy
    public float       _AlphaMax;          // miaksymalny
    public MeshRenderer _Renderer;         // tutaj jest material alphy
    public string      _ColorChannelName = "_TintColor";  // nazwa kanalu koloru w shaderze

    public int         _FlashTreshold;     // prog od ktorego ma swiecic
    public int         _BounceTreshold;    // prog od ktorego moga sie ruszac swiatla
    private Color      _OriginalColor;     // oryginalny kolor.
    private Color      _NewColor;          // nowy kolor
    private Vector3    _NewRot;            // nowy kat
    private Vector3    _RefVector;         // predkosc wygladzania obrotu
    private int        _CurrentMusicians;  // ilu muzykow gra obok


    //*******
    //***
    /// <summary>
    /// Funkcja nauslchuje czy odbierane jest zdarzenie ze ktorys monster sie zmienil
    /// </summary>
    private void Awake()
    {
        // Static events are subscribed here and removed in OnDestroy, so the events never keep
        // calling a destroyed light.
        Item.EventMonsterInTheSlot+= EvMonsterInSlot;
        Item.EventMonsterOutFromTheSlot+= EvMonsterOutFromSlot;
    }
    //***
    /// <summary>
    /// Odpina zdarzenia, kiedy komponent jest niszczony
    /// </summary>
    private void OnDestroy()
    {
        Item.EventMonsterInTheSlot-= EvMonsterInSlot;
        Item.EventMonsterOutFromTheSlot-= EvMonsterOutFromSlot;
    }
    //***
    /// <summary>
    /// Inicjalizacja calego skryptu, kolory i kat poczatkowe
    /// </summary>
    private void Start()
    {
        // NewParameters reschedules itself, so this single call starts a cycle that picks a new
        // target every _Interval seconds.
        Invoke("NewParameters", _Interval);
        // Reading .material gives this renderer its own material copy; only its alpha is varied
        // later, while RGB always stays the original.
        _OriginalColor = _Renderer.material.GetColor(_ColorChannelName);
        _NewRot=transform.localEulerAngles;
    }
    //***
    //*** Odpala co kilka sekund nowe wartosci dla kolorych i katu
    void NewParameters()
    {
        // Alpha is drawn from [_AlphaMin, _AlphaMax] and the angle per axis from [_RotMin,
        // _RotMax]; Update moves toward these targets.
        _NewColor = new Color(_OriginalColor.r, _OriginalColor.g, _OriginalColor.b,  Random.Range(_AlphaMin, _AlphaMax));
        _NewRot = new Vector3(Random.Range(_RotMin.x, _RotMax.x), Random.Range(_RotMin.y, _RotMax.y), Random.Range(_RotMin.z, _RotMax.z));
        Invoke("NewParameters", _Interval);
    }
    //***
    /// <summary>
    /// Kazdy frame aktualizuje swoje pozycje
    /// </summary>
    private void Update()
    {
        // Thresholds use >=, so a threshold of 0 keeps the light swaying even with no musicians.
        if (_CurrentMusicians >= _BounceTreshold)      // jesli przekroczylem prog od ktorego moga sie bujac swiatla
            transform.localEulerAngles = new Vector3(Mathf.SmoothDampAngle(transform.localEulerAngles.x, _NewRot.x, ref _RefVector.x, _RotateTime),
                Mathf.SmoothDampAngle(transform.localEulerAngles.y, _NewRot.y, ref _RefVector.y, _RotateTime),
                Mathf.SmoothDampAngle(transform.localEulerAngles.z, _NewRot.z, ref _RefVector.z, _RotateTime));

        if (_CurrentMusicians >= _FlashTreshold)      // jesli przekroczylem prog od ktorego moga swiecic swiatla
        {
                _Renderer.material.SetColor(_ColorChannelName, _NewColor);
        }
        else
        if ( _Renderer.material.GetColor(_ColorChannelName).a>0)
        {
            // Alpha is set below zero, so the > 0 check above fails on the next frame and the
            // light goes dark at once instead of fading.
            Color c = new Color(_OriginalColor.r, _OriginalColor.g, _OriginalColor.b, -0.01f);
            _Renderer.material.SetColor(_ColorChannelName, c);
        }
    }
    //***
    //*** ustawia zmienna od razu
    public void SetMusicians(int m)
    {
        _CurrentMusicians = m;
    }
    //***
    //*** Wywolane, jesli monster jest w jednym ze slotow
    private void EvMonsterInSlot(Item coMonster)
    {
        // The count is read from the manager instead of being incremented, so a repeated or missed
        // event cannot make it drift.
        _CurrentMusicians=MonsterManager.singleton.NumPlayingMonsters;
    }
    //***
    //*** Wywolane, jesli monster nie jest w slocie
    private void EvMonsterOutFromSlot(Item coMonster)
    {
        _CurrentMusicians=MonsterManager.singleton.NumPlayingMonsters;
    }
}
