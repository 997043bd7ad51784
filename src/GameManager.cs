/*
 * Runs the game's state machine: each assignment to State toggles menus and HUD, sets the time
 * scale, enables painting and picks music. A round goes from AnimateIn through the belt's
 * in-animation into Painting. NextPiece, called by a button or when time runs out, scores the
 * piece and saves it as a PNG. The piece then animates out, and StopPaintingFollowUp either starts
 * another or shows the score screen once gameLength seconds have passed since StartGame. Score is
 * summed per piece from how closely the painted render texture matches the mask's ground-truth
 * image.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    [Header("State")]
    [SerializeField] private StateEnum _state;
    /// <summary>
    /// Round length in seconds, timed from StartGame across all pieces.
    /// </summary>
    [SerializeField] private float gameLength = 60;
    private bool isPaused = false;
    private int score = 0;

    [SerializeField] private List<SOItem> availableMasks = new List<SOItem>();

    [SerializeField] private GameObject backdrop;
    [SerializeField] private GameObject mainMenu;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject scoreMenu;
    [SerializeField] private GameObject credits;
    [SerializeField] private GameObject tutorial;
    [SerializeField] private GameObject scoreHUD;
    [SerializeField] private UIScorePanel scorePanel;
    [SerializeField] private ConveyerBeltAnimationManager belt;
    [SerializeField] private ClockScript clock;
    [SerializeField] private TextMeshProUGUI scoreScreenText;

    private float _startTime;
    /// <summary>
    /// State to return to on ResumeGame; only PauseGame sets it.
    /// </summary>
    private StateEnum _prevState;
    private PaintObject _paintObject;
    private SOItem _currentMask;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Going through the property runs OnStateChanged, so menus and music are set up from the
        // first frame.
        State = StateEnum.MainMenu;
    }

    //To change state programmatically use GameManager.Instance.State = ...
    public StateEnum State
    {
        get { return _state; }
        set { _state = value; OnStateChanged(_state); }
    }

    /// <summary>
    /// True for the three states of an active round; it gates the HUD, backdrop, clock and pausing.
    /// </summary>
    private bool IsPlaying
    {
        get
        {
            switch (_state)
            {
                case StateEnum.AnimateIn: return true;
                case StateEnum.Painting: return true;
                case StateEnum.AnimateOut: return true;
                default: return false;
            }
        }
    }

    private void OnStateChanged(StateEnum newState)
    {
        // Handle changes of state. Enable/disable objects, initialize values.
        mainMenu.SetActive(newState == StateEnum.MainMenu);
        pauseMenu.SetActive(newState == StateEnum.GamePaused);
        scoreMenu.SetActive(newState == StateEnum.ScoreScreen);
        scoreHUD.SetActive(IsPlaying);
        backdrop.SetActive(!IsPlaying);

        // Time.time stops advancing at scale 0, so the round clock in Update does not run while
        // paused or in the menu.
        Time.timeScale = newState == StateEnum.GamePaused
            || newState == StateEnum.MainMenu
            ? 0
            : 1;

        // SetPainting ignores presses unless this is true, so spraying starts only during
        // Painting.
        PaintObject.Instance.Enable(newState == StateEnum.Painting);

        switch (newState)
        {
            case StateEnum.MainMenu:
                AudioManager.Instance.PlayMusic("MenuMusic", true);
                break;
            case StateEnum.AnimateIn:
                AudioManager.Instance.PlayMusic("FactoryMusic", true);
                break;
            case StateEnum.Painting:
                break;
            case StateEnum.AnimateOut:
                break;
            case StateEnum.ScoreScreen:
                break;
            case StateEnum.GamePaused:
                break;
        }
    }

    private void Update()
    {
        if (IsPlaying)
        {
            // Fraction of the round used: 45 s into a 60 s game gives 0.75. The clock shows the
            // clamped value.
            float perc = (Time.time - _startTime) / gameLength;
            // Past 1, NextPiece is called every frame but acts only in Painting; a piece still
            // animating ends through StopPaintingFollowUp instead.
            clock.setFill(Mathf.Clamp(perc,0,1));

            // Check for time running out
            if (perc > 1) NextPiece();
        }
    }

    public void ToggleCredits()
    {
        // Credits and tutorial exclude each other: opening one closes the other.
        credits.SetActive(!credits.activeInHierarchy);
        if (credits.activeInHierarchy)
        {
            tutorial.SetActive(false);
        }
    }

    public void ToggleTutorial()
    {
        tutorial.SetActive(!tutorial.activeInHierarchy);
        if (tutorial.activeInHierarchy)
        {
            credits.SetActive(false);
        }
    }

    public void StartGame()
    {
        // The timer starts before the first piece animates in, so belt time counts toward
        // gameLength.
        _startTime = Time.time;
        credits.SetActive(false);
        tutorial.SetActive(false);        
        score = 0;
        scorePanel.UpdateScore(score);
        AnimateIn();
    }

    public void PauseGame()
    {
        // Only active-round states can be paused, so _prevState always holds one of them.
        if(IsPlaying)
        {
            //save state
            _prevState = State;
            //and pause
            State = StateEnum.GamePaused;
        }
    }

    public void ResumeGame()
    {
        if (State == StateEnum.GamePaused)
        {
            // Restoring through the property reapplies time scale 1 and the painting enable.
            State = _prevState;
        }
    }
    
    public void AnimateIn()
    {
        // The int overload excludes the max, so every index is reachable; availableMasks must not
        // be empty.
        int randomIndex = Random.Range(0, availableMasks.Count);
        _currentMask = availableMasks[randomIndex];
        // The piece is rebuilt before the state change so the belt carries the new mesh.
        PaintObject.Instance.Regenerate(_currentMask);
        State = StateEnum.AnimateIn;
        // StartPainting runs as the belt's completion callback.
        belt.StartInAnimation(StartPainting);
    }

    public void StartPainting()
    {
        State = StateEnum.Painting;
    }
    
    public void StopPainting()
    {
        State = StateEnum.AnimateOut;
        belt.StartOutAnimation(StopPaintingFollowUp);
    }

    public void StopPaintingFollowUp()
    {
        // Another piece starts only if round time remains; otherwise the total is shown.
        if ((Time.time - _startTime) / gameLength < 1f)
            GenerateNewPiece();
        else
        {
            State = StateEnum.ScoreScreen;
            scoreScreenText.SetText("Your score is: " + score.ToString());
        }
    }

    public void OpenScreenShotFolder()
    {
        // Opens the folder where SaveToPng writes the per-piece images.
        Application.OpenURL(Application.persistentDataPath);
    }

    public void QuitGame()
    {
        State = StateEnum.MainMenu;
        score = 0;
        scorePanel.UpdateScore(score);
    }

    /// <summary>
    /// Scores the current painting, saves it, and sends it out. The Painting check stops repeated
    /// calls from scoring twice, since StopPainting leaves Painting at once.
    /// </summary>
    public void NextPiece()
    {
        if (_state != StateEnum.Painting)
        {
            return;
        }

        Debug.Log("NextPiece");
        //figure out score
        RenderTexture rt= PaintObject.Instance.GetLatestRT();
        score += CalculateScore(_currentMask.GroundTruth, rt);

        scorePanel.UpdateScore(score);

        //record score
        string dateTime = System.DateTime.Now.ToString("yyyyMMdd_HHmmss");

        // The name joins a prefix with the local date and time to the second.
        string filename = "SaveData_" + dateTime;

        PaintObject.Instance.SaveToPng(filename);

        StopPainting();
 
    }

    public void GenerateNewPiece()
    {
        AnimateIn();
    }

    public void ExitGame()
    {
        Debug.Log("ExitGame");
        Application.Quit();
    }

    /// <summary>
    /// Expects current to have at least as many pixels as ground. Mean squared RGB error e (0 to 1)
    /// maps to round(10·(1−e)³): e = 0.1 gives 7.29, rounded to 7, and a perfect match gives 10.
    /// </summary>
    public int CalculateScore(Texture2D ground, RenderTexture rt)
    {
        // Readback uses RGB24, so alpha plays no part in the score.
        Texture2D current = GetTexture2DFromRenderTexture(rt);
        Color[] grd = ground.GetPixels();
        Color[] crr = current.GetPixels();

        float sumColorDiff = 0;
        for (int i = 0; i < grd.Length; i++)
        {
            float rDiff = (grd[i].r - crr[i].r);
            float gDiff = (grd[i].g - crr[i].g);
            float bDiff = (grd[i].b - crr[i].b);
            sumColorDiff += (rDiff * rDiff + gDiff * gDiff + bDiff * bDiff);
        }

        float avgSquaredDiff = sumColorDiff / grd.Length / 3f;
        return Mathf.RoundToInt(Mathf.Pow(1 - avgSquaredDiff, 3) * 10);
    }

    private Texture2D GetTexture2DFromRenderTexture(RenderTexture rt)
    {
        // ReadPixels reads from the active render texture, so it is swapped in and then restored.
        RenderTexture prev = RenderTexture.active;
        RenderTexture.active = rt;
        Texture2D tex = new Texture2D(
            rt.width,
            rt.height,
            TextureFormat.RGB24,
            false
        );
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();
        RenderTexture.active = prev;
        return tex;
    }


}
