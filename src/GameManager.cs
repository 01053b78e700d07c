/*
 * Runs the game's menu, pause state, level loading and score HUD from one Unity component. Awake
 * keeps a single instance in the static GM field. Update reads input each frame to move the menu
 * cursor, pause or resume through Time.timeScale, fly collected items toward their HUD slots and
 * advance a LevelState machine that decides when a level has finished loading. OnGUI draws either
 * the menu pages or the in-game score row from the same fields. Flags such as switchToGame,
 * restart, loadingPlayableLevel and nextPage are set in one callback and acted on in another, and
 * SwitchToLevel picks the next LevelState and starts most scene loads.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public GUISkin skin;
    /// <summary>
    /// Awake copies thisIsNotARealBuild into this field. While it is true, the checkpoint hotkeys
    /// in Update also work outside a debug build.
    /// </summary>
    public static bool overrideDebugBuild = true;
    /// <summary>
    /// Holds the first enabled instance that reaches Awake. Any later instance disables and
    /// destroys its own component, so other code can reach the manager through this field.
    /// </summary>
    public static GameManager GM;

    #region RESTART

    /// <summary>
    /// Static, so it survives scene loads. Awake takes its restart branch while this is true, and a
    /// normal (not forced) restart in Update clears it.
    /// </summary>
    private static bool _restarting = false;
    #endregion
    
    #region MENU_STUFF
    /// <summary>
    /// Selects which page OnGUI draws while the menu is on.
    /// </summary>
    private enum MenuPage
    {
        Start,
        SelectLevel,
        Options,
        Resolutions,
        Controls,
        Credits,
        LevelOver
    }
    private MenuPage currentPage = MenuPage.Start;
    /// <summary>
    /// OnGUI writes button choices here, and Update copies them into currentPage at the end of its
    /// menu branch. A click therefore changes the drawn page only from the next frame, so the
    /// Layout and Repaint passes of one frame see the same page.
    /// </summary>
    private MenuPage nextPage = MenuPage.Start;

    /// <summary>
    /// Becomes true once play has started. The Start page then shows Continue and Restart, and the
    /// Pause button can toggle the menu.
    /// </summary>
    private bool sessionRunning = false;
    /// <summary>
    /// A request to leave the menu. Update either drops it while a level is still loading, turns it
    /// into a SwitchToLevel call, or starts play and clears it.
    /// </summary>
    private bool switchToGame = false;
    /// <summary>
    /// Set by the Restart button or by the forced flag, and handled near the end of Update.
    /// SwitchToLevel also reads it when it is asked for scene 1.
    /// </summary>
    private bool restart = false;

    // THE ONE AND ONLY WEBPLAYER OVERIDE
    private static bool _fixFunkyWebplayerBugByRestarting = false;
    #endregion

    #region SETTINGS
    private static float _musicVol = 1f;
    private static float _sfxVol = 1f;
    /// <summary>
    /// These hold last frame's slider values. Update compares them with the current values to
    /// notice a slider move.
    /// </summary>
    private static float _musicVolBefore = 1f;
    private static float _sfxVolBefore = 1f;
    /// <summary>
    /// Returns 0 while music is off but keeps the stored volume, so turning music back on restores
    /// the earlier level. The setter changes only the stored volume, not MUSIC_ON.
    /// </summary>
    public static float MUSIC_VOL
    {
        get { return MUSIC_ON ? _musicVol : 0f; }
        set { _musicVol = value; }
    }
    public static float SFX_VOL
    {
        get { return SFX_ON ? _sfxVol : 0f; }
        set { _sfxVol = value; }
    }

    /// <summary>
    /// Toggled on the Options page. Update also forces it back on whenever the music slider moves.
    /// </summary>
    public static bool MUSIC_ON = true;
    public static bool SFX_ON = true;

    /// <summary>
    /// Index into Screen.resolutions used by FullscreenOnOff and SetScreenRes. A fresh start in
    /// Awake points it at the last entry of the list.
    /// </summary>
    private static int resolution = 0;
    #endregion

    #region FLUPPING_CATS
    /// <summary>
    /// Icons drawn in the in-game score row next to each count.
    /// </summary>
    public Texture fishScoreIMG;
    public Texture mouseIMG;
    public Texture boneScoreIMG;
    public Texture birdScoreIMG;

    /// <summary>
    /// Prefabs spawned by the matching *Caught methods and parented to the main camera. Update then
    /// flies them to their HUD slot.
    /// </summary>
    public GameObject mouseFLUP;
    private bool mouseFlupping = false;
    public GameObject fishFLUP;
    private bool fishFlupping = false;
    public GameObject boneFLUP;
    private bool boneFlupping = false;
    public GameObject birdFLUP;
    /// <summary>
    /// True while spawned items may still be in flight. It gates the flying loop in Update and is
    /// cleared when the last one arrives or when a level switch collects them.
    /// </summary>
    private bool flupping = false;

    /// <summary>
    /// HUD target given as a pixel offset from the top-right corner, with z as the depth in front
    /// of the camera. On a 1280x720 view, (-60,-58,1.7) becomes screen point (1220,662) at depth
    /// 1.7, which is near the top because screen y grows upward.
    /// </summary>
    public Vector3 mousePosGUI = new Vector3(-60, -58, 1.7f);
    /// <summary>
    /// Depth in front of the camera at which a newly caught mouse item appears.
    /// </summary>
    public float mouseStartZ = 1f;
    public Vector3 fishPosGUI = new Vector3(-190, -58, 1.7f);
    public float fishStartZ = 1f;
    public Vector3 bonePosGUI = new Vector3(-320, -58, 1.7f);
    public float boneStartZ = 1f;
    public Vector3 birdPosGUI = new Vector3(-450, -58, 1.7f);
    public float birdStartZ = 1f;

    /// <summary>
    /// Prefab spawned at the bird's world position by BirdCaught, before the flying item is
    /// created.
    /// </summary>
    public GameObject FeathersParticleSys;
    #endregion
    
    #region LEVEL_HANDLING

    public Texture menuIMG;

    AsyncOperation[] loadedLevels;
    /// <summary>
    /// When true, Update runs the LevelState machine and Awake keeps this object across scene
    /// loads. When false, readiness is taken from whether Level.CURRENT exists.
    /// </summary>
    public bool streamedLevels = false;
    /// <summary>
    /// Set by SwitchToLevel when scene 1 is loaded asynchronously. Update polls isDone and drops
    /// the operation once it is done.
    /// </summary>
    AsyncOperation loadingLevelOne;
    /// <summary>
    /// Scene index that Update waits for before it ends loading and allows play.
    /// </summary>
    int currentPlayableLevelLoadedOrLoading = 1;
    Hashtable startedLevels;
    /// <summary>
    /// Gates the Start button and the Play entry. While false, the Start page shows stream progress
    /// instead.
    /// </summary>
    bool canSwitchToGame = false;
    /// <summary>
    /// True from the moment a playable level is requested until Update sees that scene loaded.
    /// Meanwhile OnGUI shows only the background and a loading label.
    /// </summary>
    bool loadingPlayableLevel = false;

    enum LevelState
    {
        FirstLoad,
        PlayableLevel,
        PlayableLevelAborted,
        LevelOver,
        GameOver
    }
    LevelState state = LevelState.FirstLoad;

    public string[] levelDisplayNames;
    /// <summary>
    /// Parallel to levelDisplayNames: entry i's name labels the button that loads scene
    /// playableLevelNrs[i]. Awake overwrites both arrays with fixed values.
    /// </summary>
    public int[] playableLevelNrs;
    
    #endregion
    
    #region A_BUTTON_VICTIMS
    /// <summary>
    /// Index of the highlighted menu entry. Update clamps it each frame to the range 0 through
    /// lastManuItem.
    /// </summary>
    private int menuCoursor = 0;
    /// <summary>
    /// A new Cooldown is built from this value after each cursor move. The cursor moves again only
    /// after Cooled reports true, so holding the stick does not move it every frame.
    /// </summary>
    private int menuCoursorCDTime = 10;
    private Cooldown menuCoursorCD;
    /// <summary>
    /// Set by OnGUI for the page it draws. Update clamps with the value left from the previous GUI
    /// pass.
    /// </summary>
    private int lastManuItem;
    /// <summary>
    /// True only on frames where Jump went down. OnGUI then activates the highlighted entry.
    /// </summary>
    private bool menuAcceptButtonPressed = false;
    #endregion
    public bool thisIsNotARealBuild = true;
    
    void Awake()
    {
        // A disabled component skips all setup, including the single-instance check.
        if (enabled)
        {
            // DestroyObject removes only this component. When streamedLevels keeps the first
            // instance alive across loads, the copy in each new scene removes itself here.
            if (GM)
            {
                enabled = false;
                DestroyObject(this);
                return;
            }
            else
                GM = this;
        }
        else
            return;

        GameManager.overrideDebugBuild = thisIsNotARealBuild;

        startedLevels = new Hashtable();
        // Update reads menuCoursorCD every frame, so it must exist before the first Update.
        menuCoursorCD = new Cooldown(0, true);

        if (!enabled)
            return;

        // On a fresh start, time is frozen behind the menu, which is on by default.
        if (!_restarting)
        {
            PAUSE();
            GameManager.resolution = Screen.resolutions.Length - 1;
        }
        else
        {
            this.canSwitchToGame = false;
            // On the restart path, a streamed build still on scene 0 with scene 1 available starts
            // an additive load of scene 1 and stays paused in the menu. Any other case resumes
            // play at once.
            if (streamedLevels && Application.loadedLevel == 0 && Application.CanStreamedLevelBeLoaded(1))
            {
                loadedLevels[1] = Application.LoadLevelAdditiveAsync(1);
                menuOn = true;
                sessionRunning = false;
                PAUSE();
            }
            else
            {
                menuOn = false;
                sessionRunning = true;
                PLAY();
            }
        }

        // Four names map to scenes 1, 3, 5 and 7, so choosing "Seaside" (i = 2) loads scene 5.
        levelDisplayNames = new string[4];
        levelDisplayNames[0] = "Garden";
        levelDisplayNames[1] = "Construction";
        levelDisplayNames[2] = "Seaside";
        levelDisplayNames[3] = "City";

        playableLevelNrs = new int[4];
        playableLevelNrs[0] = 1;
        playableLevelNrs[1] = 3;
        playableLevelNrs[2] = 5;
        playableLevelNrs[3] = 7;
        // Without this, a streamed build would lose the manager on every LoadLevel.
        if (streamedLevels)
            DontDestroyOnLoad(this);
    }


    /// <summary>
    /// True while the menu background is drawn. Pause toggles it, an accepted switchToGame clears
    /// it, and SwitchToLevel sets it for the results page and for scene 0.
    /// </summary>
    public bool menuOn = true;
    void Update()
    {
        if (streamedLevels)
        {
            switch (state)
            {
                case LevelState.FirstLoad:
                    // In FirstLoad, canSwitchToGame follows whether scene 1 is fully streamed, so
                    // the Start page shows progress until it is.
                    if (Application.CanStreamedLevelBeLoaded(1))
                    {
                        canSwitchToGame = true;
                    }
                    else
                    {
                        canSwitchToGame = false;
                    }
                    // Loading counts as finished only when the loaded scene is both a playable
                    // level and the one requested. After choosing Seaside, the target is 5, and
                    // the first frame loadedLevel reports 5 sets switchToGame.
                    if (loadingPlayableLevel)
                    {
                        foreach (int nr in playableLevelNrs)
                        {
                            if (Application.loadedLevel == nr)
                            {
                                if (nr == currentPlayableLevelLoadedOrLoading)
                                {
                                    loadingPlayableLevel = false;
                                    switchToGame = true;
                                }
                            }
                        }
                    }
                    break;
                case LevelState.PlayableLevel:
                case LevelState.PlayableLevelAborted:
                    // When scene 1 was requested asynchronously, completion is read from the
                    // operation's isDone instead of Application.loadedLevel.
                    if (loadingLevelOne != null && currentPlayableLevelLoadedOrLoading == 1)
                    {
                        if (loadingLevelOne.isDone)
                        {
                            loadingPlayableLevel = false;
                            switchToGame = true;
                            loadingLevelOne = null;
                        }
                    }
                    else
                        if (loadingPlayableLevel)
                        {
                            foreach (int nr in playableLevelNrs)
                            {
                                if (Application.loadedLevel == nr)
                                {
                                    if (nr == currentPlayableLevelLoadedOrLoading)
                                    {
                                        loadingPlayableLevel = false;
                                        switchToGame = true;
                                    }
                                }
                            }
                        }
                    break;
                case LevelState.LevelOver:
                    // On the results page, the Start button may always leave the menu.
                    canSwitchToGame = true;
                    break;
                case LevelState.GameOver:
                    // GameOver polls the same way as PlayableLevel. SwitchToLevel turns a request
                    // for the last scene into an asynchronous load of scene 1.
                    if (loadingLevelOne != null && currentPlayableLevelLoadedOrLoading == 1)
                    {
                        if (loadingLevelOne.isDone)
                        {
                            loadingPlayableLevel = false;
                            switchToGame = true;
                            loadingLevelOne = null;
                        }
                    }
                    else
                        if (loadingPlayableLevel)
                        {
                            foreach (int nr in playableLevelNrs)
                            {
                                if (Application.loadedLevel == nr)
                                {
                                    if (nr == currentPlayableLevelLoadedOrLoading)
                                    {
                                        loadingPlayableLevel = false;
                                        switchToGame = true;
                                    }
                                }
                            }
                        }
                    break;
            }
        }
        else
        {
            // Without streaming, any existing Level.CURRENT counts as a playable level that is
            // ready.
            if (Level.CURRENT)
            {
                state = LevelState.PlayableLevel;
                canSwitchToGame = true;
            }
        }
        if (state == LevelState.PlayableLevel && Level.CURRENT)
        {
            // Buttons Checkpoint1 to Checkpoint11 map to the first eleven checkpoint entries, and
            // empty entries are skipped. For example, Checkpoint3 moves the cat to checkpionts[2].
            for (int i = 0; i < 11 && i < Level.CURRENT.checkpionts.Length; i++)
                if (Level.CURRENT.checkpionts[i] && Input.GetButtonDown("Checkpoint" + (i + 1)))
                    if (Debug.isDebugBuild || overrideDebugBuild)
                    {
                        CatNew.CAT.SetNewCheckpoint(Level.CURRENT.checkpionts[i].position);
                        CatNew.CAT.PlaceAtCheckpoint();
                    }
        }

        if (Input.GetButtonDown("Restart"))
        {
            restart = true;
        }
        // While the forced flag stays set, restart is raised again every frame until the restart
        // handling below clears the flag.
        if (_fixFunkyWebplayerBugByRestarting)
        {
            restart = true;
        }

        if (Input.GetButtonDown("Pause") )
        {
            // Pause toggles the menu and time only on the Start page during a session. On other
            // pages it jumps to Start, and the Start/Pause check below sets nextPage to match.
            if (sessionRunning && currentPage == MenuPage.Start)
            {
                menuOn = !menuOn;
                if (menuOn)
                {
                    PAUSE();
                }
                else
                {
                    PLAY();
                }
            }
            else
            {
                if (currentPage != MenuPage.Start)
                    currentPage = MenuPage.Start;
            }
        }
        if (menuOn)
        {
            if (menuCoursorCD.Cooled)
            {
                // Pushing down gives a negative axis and moves to the next entry below. Each move
                // restarts the cooldown.
                if (Input.GetAxis("Vertical") < 0)
                {
                    menuCoursor++;
                    menuCoursorCD = new Cooldown(menuCoursorCDTime, true);
                }
                else if (Input.GetAxis("Vertical") > 0)
                {
                    menuCoursor--;
                    menuCoursorCD = new Cooldown(menuCoursorCDTime, true);
                }
            }
            menuCoursor = Mathf.Clamp(menuCoursor, 0, lastManuItem);
            Debug.Log(menuCoursor + " " + lastManuItem+" "+menuCoursorCD.Cooled+" "+menuCoursorCD.Remaining);

            if (Input.GetButtonDown("Jump"))
                menuAcceptButtonPressed = true;
            else
                menuAcceptButtonPressed = false;

            // Start on the Start or results page leaves the menu if allowed. On other pages Start
            // or Pause steps back: Resolutions goes to Options, and every other page goes to
            // Start.
            if (Input.GetButtonDown("Start") && (currentPage == MenuPage.Start || currentPage == MenuPage.LevelOver))
            {
                if(canSwitchToGame)
                switchToGame = true;
            }
            else
            {
                if (Input.GetButtonDown("Start") || Input.GetButtonDown("Pause"))
                {
                    if (currentPage == MenuPage.Resolutions)
                        nextPage = MenuPage.Options;
                    else
                        nextPage = MenuPage.Start;
                }
            }
            // In streamed mode, a request made while a playable level is still loading is dropped,
            // because finishing the load raises it again. Outside PlayableLevel it advances one
            // scene, so Play on scene 0 calls SwitchToLevel(1).
            if (switchToGame)
            {
                if (streamedLevels)
                {
                    if (state == LevelState.PlayableLevel)
                    {
                        if (loadingPlayableLevel)
                        {
                            switchToGame = false;
                        }
                    }
                    else
                    {
                        if (loadingPlayableLevel == false)
                        {
                            SwitchToLevel(Application.loadedLevel + 1);
                            switchToGame = false;
                        }
                        else
                        {
                            switchToGame = false;
                        }

                    }
                }
                // A request that survives starts the session: the menu closes and time resumes.
                if (switchToGame)
                {
                    sessionRunning = true;
                    menuOn = false;
                    switchToGame = false;
                    PLAY();
                }
            }
            // Moving a volume slider turns that channel back on, so dragging the slider while
            // muted is heard.
            if (_musicVolBefore != _musicVol)
            {
                MUSIC_ON = true;
            }
            _musicVolBefore = _musicVol;
            if (_sfxVolBefore != _sfxVol)
            {
                SFX_ON = true;
            }
            _sfxVolBefore = _sfxVol;

            currentPage = nextPage;
        }
        else
        {
            // Each item parented to the main camera glides toward its HUD slot. Within 0.05 units
            // it adds one to the matching score and is destroyed. The loop runs only while the
            // menu is off.
            if (flupping)
            {
                FLUP[] fls = Camera.mainCamera.GetComponentsInChildren<FLUP>();
                // Targets are recomputed every frame from the camera's current pixel size, so they
                // follow the screen corner when the window size changes.
                Vector3 birdTargetPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth + this.birdPosGUI.x, Camera.mainCamera.pixelHeight + this.birdPosGUI.y, this.birdPosGUI.z));
                Vector3 boneTargetPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth + this.bonePosGUI.x, Camera.mainCamera.pixelHeight + this.bonePosGUI.y, this.bonePosGUI.z));
                Vector3 fishTargetPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth + this.fishPosGUI.x, Camera.mainCamera.pixelHeight + this.fishPosGUI.y, this.fishPosGUI.z));
                Vector3 mouseTargetPos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(Camera.mainCamera.pixelWidth + this.mousePosGUI.x, Camera.mainCamera.pixelHeight + this.mousePosGUI.y, this.mousePosGUI.z));
                Vector3 targetPos = birdTargetPos;

                foreach (FLUP f in fls)
                {
                    switch (f.bonus)
                    {
                        case FLUP.Bonus.Bird:
                            // A bird item heads for the bird slot only once a bone has been
                            // scored. Otherwise it heads for the bone slot.
                            if (Level.CURRENT.score.bonescore > 0)
                                targetPos = birdTargetPos;
                            else
                                targetPos = boneTargetPos;
                            break;
                        case FLUP.Bonus.Bone:
                            targetPos = boneTargetPos;
                            break;
                        case FLUP.Bonus.Fish:
                            targetPos = fishTargetPos;
                            break;
                        case FLUP.Bonus.Mouse:
                            targetPos = mouseTargetPos;
                            break;
                    }
                    // f.velocity is passed by ref, so each item keeps its own smoothing velocity
                    // between frames. The smoothing time is 0.5 seconds.
                    f.transform.position = Vector3.SmoothDamp(f.transform.position, targetPos, ref f.velocity, 0.5f);

                    if ((f.transform.position - targetPos).magnitude < 0.05f)
                    {
                        switch (f.bonus)
                        {
                            case FLUP.Bonus.Bird:
                                Level.CURRENT.score.birdscore++;
                                break;
                            case FLUP.Bonus.Bone:
                                Level.CURRENT.score.bonescore++;
                                break;
                            case FLUP.Bonus.Fish:
                                Level.CURRENT.score.fishscore++;
                                break;
                            case FLUP.Bonus.Mouse:
                                Level.CURRENT.score.mouseCount++;
                                break;
                        }
                        Destroy(f.gameObject);
                        // Destroy takes effect after the frame, so fls still lists items destroyed
                        // in this loop. The flag drops only when the frame began with at most one
                        // item.
                        if (fls.Length <= 1)
                        {
                            flupping = false;
                        }
                    }
                }
            }

        }

        if (restart)
        {
            // A forced restart clears only the forced flag, and a normal restart clears
            // _restarting. restart itself is cleared here, so it runs once per request.
            restart = false;
            if (_fixFunkyWebplayerBugByRestarting)
            {
                GameManager._fixFunkyWebplayerBugByRestarting = false;
            }
            else
                _restarting = false;
            // After time resumes, a new GameObject with a DeathStar component is created if
            // DeathStar.DS is not set.
            PLAY();
            if (!DeathStar.DS)
            {
                GameObject ds = new GameObject("DeatStar");
                ds.AddComponent(typeof(DeathStar));
            }
        }
    }

    /// <summary>
    /// Credits every item still in flight at once and destroys it, so SwitchToLevel can change
    /// scenes without losing scores. It does nothing when there is no main camera.
    /// </summary>
    void CollectRemainingFluppings()
    {
        if (Camera.mainCamera)
        {
            FLUP[] fls = Camera.mainCamera.GetComponentsInChildren<FLUP>();

            foreach (FLUP f in fls)
            {
                switch (f.bonus)
                {
                    case FLUP.Bonus.Bird:
                        Level.CURRENT.score.birdscore++;
                        break;
                    case FLUP.Bonus.Bone:
                        Level.CURRENT.score.bonescore++;
                        break;
                    case FLUP.Bonus.Fish:
                        Level.CURRENT.score.fishscore++;
                        break;
                    case FLUP.Bonus.Mouse:
                        Level.CURRENT.score.mouseCount++;
                        break;
                }
                Destroy(f.gameObject);
                if (fls.Length <= 1)
                {
                    flupping = false;
                }
            }
        }
    }

    void OnGUI()
    {

        GUI.skin = skin;

        if (menuOn || loadingPlayableLevel)
        {
            // If the screen is relatively taller than the image, the image is fitted by height,
            // otherwise by width. With a 1024x512 image on an 800x800 screen: zoomY = 512,
            // zoomFactor = 1, and the rect is x = -112, width 1024, height 512.
            if (Screen.height * 1f / (Screen.width * 1f) > menuIMG.height * 1f / (menuIMG.width * 1f))
            {
                int zoomY = Mathf.Min(Screen.height, menuIMG.height);
                float zoomFactor = menuIMG.height * 1f / (zoomY * 1f);
                GUI.DrawTexture(new Rect((Screen.width - menuIMG.width * zoomFactor) / 2, 0, menuIMG.width * zoomFactor, zoomY), menuIMG, ScaleMode.ScaleToFit);
            }
            else
            {
                int zoomX = Mathf.Min(Screen.width, menuIMG.width);
                float zoomFactor = menuIMG.width * 1f / (zoomX * 1f);
                GUI.DrawTexture(new Rect(0, (Screen.height - menuIMG.height * zoomFactor) / 2, zoomX, menuIMG.height * zoomFactor), menuIMG, ScaleMode.ScaleToFit);
            }

            // The menu area starts 30 px from the top at Screen.width/1.9 and is that wide too. On
            // a 1280 px screen this gives about x = 673.7 and width 673.7.
            float menuZpace = 30;
            if (loadingPlayableLevel)
            {
                GUILayout.BeginArea(new Rect(Screen.width / 1.9f, menuZpace, Screen.width / 1.9f, Screen.height - menuZpace));
                GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUILayout.Label("Loading Level, please wait...");
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
            else
            {

                GUILayout.BeginArea(new Rect(Screen.width / 1.9f, menuZpace, Screen.width / 1.9f, Screen.height - menuZpace));
                GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();


                switch (currentPage)
                {
                    // Without a session, Select, Options and Credits take cursor indices 1 to 3
                    // (lastManuItem 3). With a session, Restart takes index 1 and they shift to 2
                    // to 4 (lastManuItem 4). Fullscreen and Controls have no index and respond
                    // only to clicks.
                    case MenuPage.Start:
                        GUILayout.BeginVertical();
                        if (!canSwitchToGame)
                        {
                            // Progress is truncated, so a stream progress of 0.456 shows "Loading
                            // 45%". The click result is ignored.
                            GUILayout.Button("Loading " + (int)(Application.GetStreamProgressForLevel(1) * 100f) + "%");
                            lastManuItem = 3;
                        }
                        else if (!sessionRunning)
                        {
                            // Each entry fires on a mouse click, or when the cursor is on it and
                            // accept was pressed this frame.
                            if (GUILayout.Button("Play" + ((menuCoursor == 0) ? "<-" : string.Empty)) || (menuCoursor == 0 && menuAcceptButtonPressed))
                            {
                                switchToGame = true;
                            }
                            lastManuItem = 3;
                        }
                        else
                        {
                            if (GUILayout.Button("Continue" + ((menuCoursor == 0) ? "<-" : string.Empty)) || (menuCoursor == 0 && menuAcceptButtonPressed))
                            {
                                switchToGame = true;
                            }
                            if (GUILayout.Button("Restart" + ((menuCoursor == 1) ? "<-" : string.Empty)) || (menuCoursor == 1 && menuAcceptButtonPressed))
                            {
                                restart = true;
                            }
                            lastManuItem = 4;
                        }
                        if (GUILayout.Button("Fullscreen ON/OFF"))
                        {
                            FullscreenOnOff();
                        }
                        if (GUILayout.Button("Select a Level" + ((menuCoursor == 1 + lastManuItem - 3) ? "<-" : string.Empty)) || (menuCoursor == 1+lastManuItem-3 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.SelectLevel;
                        }
                        if (GUILayout.Button("Options"+((menuCoursor == 2+lastManuItem-3) ? "<-" : string.Empty)) || (menuCoursor == 2+lastManuItem-3 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.Options;
                        }
                        if (GUILayout.Button("Controls"))
                        {
                            nextPage = MenuPage.Controls;
                        }
                        if (GUILayout.Button("Credits" + ((menuCoursor == 3+lastManuItem-3) ? "<-" : string.Empty)) || (menuCoursor == 3+lastManuItem-3 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.Credits;
                        }
                        GUILayout.EndVertical();
                        break;
                    case MenuPage.SelectLevel:
                        // Levels take cursor indices 0 to 3 and Back takes 4. A level not yet
                        // streamed gets no button, but its index stays reserved.
                        lastManuItem = 4;
                        for (int i = 0; i < levelDisplayNames.Length; i++)
                        {
                            if(i < playableLevelNrs.Length){
                                if (Application.CanStreamedLevelBeLoaded(playableLevelNrs[i]))
                                    if (GUILayout.Button(levelDisplayNames[i] + ((menuCoursor == i) ? "<-" : string.Empty)) || (menuCoursor == i && menuAcceptButtonPressed))
                                    {
                                        SwitchToLevel(playableLevelNrs[i]);
                                        // SwitchToLevel only starts a load for a streamed scene,
                                        // and this button is drawn only for streamed scenes.
                                        loadingPlayableLevel = true;
                                    }
                            }
                            else
                                Debug.Log("There are "+levelDisplayNames.Length+" Level names but only "+playableLevelNrs.Length+" have a corresponding Nr.");
                        }
                        if (GUILayout.Button("Back" + ((menuCoursor == 4) ? "<-" : string.Empty)) || (menuCoursor == 4 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.Start;
                        }
                        break;
                    case MenuPage.Options:
                        // The cursor reaches the music toggle (0), the effects toggle (1) and Back
                        // (2). Fullscreen, the sliders and Resolutions respond only to the mouse.
                        lastManuItem = 2;
                        if (GUILayout.Button("Fullscreen ON/OFF"))
                        {
                            FullscreenOnOff();
                        }
                        MUSIC_ON = GUILayout.Toggle(MUSIC_ON, ((menuCoursor == 0) ? "->" : string.Empty) + "Music ON");
                        if (menuCoursor == 0 && menuAcceptButtonPressed)
                        {
                            MUSIC_ON = !MUSIC_ON;
                        }
                        GUILayout.Label("Music Volume:");
                        // The slider writes the stored volume directly, and Update detects the
                        // change against last frame's value.
                        _musicVol = GUILayout.HorizontalSlider(_musicVol, 0, 1);

                        SFX_ON = GUILayout.Toggle(SFX_ON, ((menuCoursor == 1) ? "->" : string.Empty) + "Sound Effects ON");
                        if (menuCoursor == 1 && menuAcceptButtonPressed)
                        {
                            SFX_ON = !SFX_ON;
                        }
                        GUILayout.Label("Sound Effects Volume:");
                        _sfxVol = GUILayout.HorizontalSlider(_sfxVol, 0, 1);

                        if (GUILayout.Button("Resolutions"))
                        {
                            nextPage = MenuPage.Resolutions;
                        }
                        if (GUILayout.Button("Back" + ((menuCoursor == 2) ? "<-" : string.Empty)) || (menuCoursor == 2 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.Start;
                        }
                        break;
                    case MenuPage.Resolutions:
                        // With lastManuItem 0, accept always triggers Back, and resolution buttons
                        // need the mouse.
                        lastManuItem = 0;
                        if (GUILayout.Button("Fullscreen ON/OFF"))
                        {
                            FullscreenOnOff();
                        }
                        GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                        int r = 0;
                        foreach (Resolution res in Screen.resolutions)
                        {
                            if (GUILayout.Button(((GameManager.resolution == r) ? "[X]" : "[ ]") + res.width + "x" + res.height + " " + res.refreshRate + "Hz"))
                            {
                                GameManager.resolution = r;
                                SetScreenRes();
                            }
                            r++;
                            // A new column starts after every tenth button, so 23 resolutions give
                            // columns of 10, 10 and 3.
                            if (r % 10 == 0)
                            {
                                GUILayout.EndVertical();
                                GUILayout.BeginVertical();
                            }
                        }
                        GUILayout.EndVertical();
                        GUILayout.EndHorizontal();
                        if (GUILayout.Button("Back") || (menuCoursor == 0 && menuAcceptButtonPressed))
                        {
                            nextPage = MenuPage.Options;
                        }
                        break;
                    case MenuPage.Controls:
                        GUILayout.Label("CONTROLS:");
                        GUILayout.Label(string.Empty);
                        GUILayout.BeginHorizontal();
                        GUILayout.BeginVertical();
                        GUILayout.Label("Move Cat Left/Right" + "\n" + "Climb Up" + "\n" + "Jump" + "\n" + "Crouch" + "\n" + "Fall Off" + "\n" + "Pause/Menu");
                        GUILayout.EndVertical();
                        GUILayout.BeginVertical();
                        GUILayout.Label(": Left/Right" + "\n" + ": X,A or B" + "\n" + ": hold down" + "\n" + ": press Down" + "\n" + ": Start");
                        GUILayout.EndVertical();
                        GUILayout.EndHorizontal();
                        // Accept anywhere on this page returns to Start, as it does on Credits.
                        if (GUILayout.Button("Back") || menuAcceptButtonPressed)
                        {
                            nextPage = MenuPage.Start;
                        }
                        break;
                    case MenuPage.Credits:
                        GUILayout.Label("CREDITS:");
                        GUILayout.Label(string.Empty);
                        GUILayout.Label("Team:");
                        GUILayout.Label("Alex Example");
                        GUILayout.Label("Sam Sample");
                        GUILayout.Label("Robin Demo");
                        GUILayout.Label("Kim Placeholder");
                        if (GUILayout.Button("Back") || menuAcceptButtonPressed)
                        {
                            nextPage = MenuPage.Start;
                        }
                        break;
                    case MenuPage.LevelOver:
                        GUILayout.Label("Level Complete!");
                        GUILayout.Label(string.Empty);
                        GUILayout.Label("You collected:");
                        GUILayout.Label(Level.CURRENT.score.fishscore + " out of " + Level.CURRENT.score.maxFishCount + " Fish");
                        GUILayout.Label(Level.CURRENT.score.mouseCount + " out of " + Level.CURRENT.score.maxMouseCount + " Mice");
                        GUILayout.Label("And " + Level.CURRENT.score.birdscore + " Birds");
                        // Continue appears only once the next scene index is fully streamed. Until
                        // then, a progress button for that index is shown.
                        if (Application.CanStreamedLevelBeLoaded(Application.loadedLevel + 1))
                        {
                            if (GUILayout.Button("Continue ->") || menuAcceptButtonPressed)
                            {
                                SwitchToLevel(Application.loadedLevel + 1);
                            }
                        }
                        else
                        {
                            GUILayout.Button("Next Level is loading ... " + (int)(Application.GetStreamProgressForLevel(Application.loadedLevel + 1) * 100f) + "%");
                        }
                        break;
                }

                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
        }
        else
            if (Level.CURRENT)
            {
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (Level.CURRENT.score.birdscore > 0)
                {
                    GUILayout.BeginVertical();
                    GUILayout.Space(35);
                    GUILayout.Label("" + Level.CURRENT.score.birdscore);
                    GUILayout.EndVertical();
                    GUILayout.Space(10);
                    GUILayout.Label(birdScoreIMG);
                    GUILayout.Space(Screen.height / 30f);
                }
                if (Level.CURRENT.score.bonescore > 0)
                {
                    GUILayout.BeginVertical();
                    GUILayout.Space(35);
                    GUILayout.Label("" + Level.CURRENT.score.bonescore);
                    GUILayout.EndVertical();
                    GUILayout.Space(10);
                    GUILayout.Label(boneScoreIMG);
                    GUILayout.Space(Screen.height / 30f);
                }
                GUILayout.BeginVertical();
                GUILayout.Space(35);
                GUILayout.Label("" + Level.CURRENT.score.fishscore);
                GUILayout.EndVertical();
                GUILayout.Space(10);
                GUILayout.Label(fishScoreIMG);
                GUILayout.Space(Screen.height / 30f);
                GUILayout.BeginVertical();
                GUILayout.Space(35);
                GUILayout.Label("" + Level.CURRENT.score.mouseCount + "/" + Level.CURRENT.score.maxMouseCount);
                GUILayout.EndVertical();
                GUILayout.Space(10);
                GUILayout.Label(mouseIMG);
                GUILayout.Space(Screen.height / 30f);
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
    }

    /// <summary>
    /// Flips fullscreen mode while keeping the stored resolution index. SetScreenRes below does the
    /// opposite: it applies a new index and keeps the current mode.
    /// </summary>
    private static void FullscreenOnOff()
    {
        Screen.SetResolution(Screen.resolutions[GameManager.resolution].width, Screen.resolutions[GameManager.resolution].height, !Screen.fullScreen);
    }
    private static void SetScreenRes()
    {
        Screen.SetResolution(Screen.resolutions[GameManager.resolution].width, Screen.resolutions[GameManager.resolution].height, Screen.fullScreen);
    }

    /// <summary>
    /// Projects the catch point to screen space, then back to world space at mouseStartZ in front
    /// of the camera. The item appears where the mouse was seen but at a fixed depth, and as a
    /// camera child it moves with the view until Update flies it to the HUD.
    /// </summary>
    public void MouseCaught(Vector3 pos)
    {
        pos = Camera.main.WorldToScreenPoint(pos);
        pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, this.mouseStartZ));
        GameObject go = Instantiate(this.mouseFLUP, pos, this.mouseFLUP.transform.rotation) as GameObject;
        go.name = "MouseFlup";
        go.transform.parent = Camera.mainCamera.transform;
        this.flupping = true;
    }
    /// <summary>
    /// Same steps as MouseCaught, using the fish prefab and fishStartZ.
    /// </summary>
    public void FishCaught(Vector3 pos)
    {
        pos = Camera.main.WorldToScreenPoint(pos);
        pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, this.fishStartZ));
        GameObject go = Instantiate(this.fishFLUP, pos, this.fishFLUP.transform.rotation) as GameObject;
        go.name = "FishFlup";
        go.transform.parent = Camera.mainCamera.transform;
        this.flupping = true;
    }
    /// <summary>
    /// Same steps as MouseCaught, using the bone prefab and boneStartZ.
    /// </summary>
    public void BoneCaught(Vector3 pos)
    {
        pos = Camera.main.WorldToScreenPoint(pos);
        pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, this.boneStartZ));
        GameObject go = Instantiate(this.boneFLUP, pos, this.boneFLUP.transform.rotation) as GameObject;
        go.name = "BoneFlup";
        go.transform.parent = Camera.mainCamera.transform;
        this.flupping = true;
    }
    public void BirdCaught(Vector3 pos)
    {
        // Feathers spawn at the original world position, before pos is replaced by the projected
        // point.
        Instantiate(FeathersParticleSys, pos, FeathersParticleSys.transform.rotation);
        pos = Camera.main.WorldToScreenPoint(pos);
        pos = Camera.mainCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, this.birdStartZ));
        GameObject go = Instantiate(this.birdFLUP, pos, this.birdFLUP.transform.rotation) as GameObject;
        go.name = "BirdFlup";
        go.transform.parent = Camera.mainCamera.transform;
        this.flupping = true;
    }

    /// <summary>
    /// Advances to the next scene index only if it is already streamed; otherwise it logs and
    /// changes nothing.
    /// </summary>
    public void LevelOver()
    {
        if (Application.CanStreamedLevelBeLoaded(Application.loadedLevel + 1))
        {
            SwitchToLevel(Application.loadedLevel + 1);
        }
        else
        {
            Debug.Log("Tried Loading Levelend but it wasn't streamed yet oO");
        }
    }
    /// <summary>
    /// Classifies the target scene and then loads it. With levelCount 9: scene 0 gives FirstLoad, 3
    /// gives PlayableLevel, 8 gives GameOver, and 2 (neither playable nor last) stays LevelOver and
    /// shows the results page.
    /// </summary>
    void SwitchToLevel(int levelNr)
    {
        if (Application.CanStreamedLevelBeLoaded(levelNr))
        {
            // In-flight items are credited to the current level before its score object is left
            // behind by the load.
            CollectRemainingFluppings();
            state = LevelState.LevelOver;
            if (levelNr == 0)
            {
                state = LevelState.FirstLoad;
                menuOn = true;
                sessionRunning = false;
            }
            else if (levelNr == Application.levelCount - 1)
            {
                state = LevelState.GameOver;
            }
            else
            {
                foreach (int nr in playableLevelNrs)
                {
                    if (levelNr == nr)
                    {
                        state = LevelState.PlayableLevel;
                        currentPlayableLevelLoadedOrLoading = levelNr;
                    }
                }
            }
            flupping = false;
            if (state == LevelState.LevelOver)
            {
                currentPage = MenuPage.LevelOver;
                nextPage = MenuPage.LevelOver;
                menuOn = true;
            }
            else if (state == LevelState.PlayableLevel)
            {
                currentPage = MenuPage.Start;
                nextPage = MenuPage.Start;
                switchToGame = true;
                loadingPlayableLevel = true;
            }

            // A restart of scene 1, or a request for the last scene index, starts an asynchronous
            // load of scene 1 instead and resets to a playable start. With levelCount 9,
            // SwitchToLevel(8) therefore loads scene 1.
            if ((levelNr == 1 && restart) || (levelNr == Application.levelCount - 1))
            {
                loadingLevelOne = Application.LoadLevelAsync(1);
                currentPlayableLevelLoadedOrLoading = 1;
                restart = false;
                currentPage = MenuPage.Start;
                nextPage = MenuPage.Start;
                switchToGame = true;
                loadingPlayableLevel = true;
                state = LevelState.PlayableLevel;
                if (!DeathStar.DS)
                {
                    GameObject ds = new GameObject("DeatStar");
                    ds.AddComponent(typeof(DeathStar));
                }
            }
            else
            {
                // Every other target loads synchronously. Update then sees the new index through
                // Application.loadedLevel.
                Application.LoadLevel(levelNr);
            }
        }
        else
        {
            Debug.Log("Tried Loading Level but it wasn't streamed yet!");
        }
    }
    /// <summary>
    /// Time.timeScale 1 resumes time-scaled motion. PAUSE sets it to 0, which freezes it while the
    /// menu is shown.
    /// </summary>
    public static void PLAY()
    {
        Time.timeScale = 1;
    }
    private static void PAUSE()
    {
        Time.timeScale = 0;
    }
}
