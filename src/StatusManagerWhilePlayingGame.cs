/*
 * Runs the games of a loaded part in order and handles pausing around them. CreateListPartGame
 * runs once loading finishes: it instantiates one prefab per game from the API list, gives each
 * its id, shows the first and hides the loading panel. NextStep advances serialStep and shows only
 * the current game; once the list is exhausted it hides all games and marks the home start point.
 * The pause button and Escape toggle a quit panel, and OnApplicationPause stops or resumes time,
 * sound and the active video.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KKSpeech;
using UnityEngine;
using UnityEngine.SceneManagement;
using NAudio.Wave;
using UnityEngine.UI;
using Game_1_Demo;
using Game_2;
using Game_4;
using UnityEngine.Video;
using UnityEngine.Networking;

public class StatusManagerWhilePlayingGame : MonoBehaviour
{
    [SerializeField] public LoadingPanelController loadingPanelController;
    /// <summary>
    /// Filled only by CreateListPartGame in API order, so index i matches games[i] in APIRequest's
    /// list.
    /// </summary>
    [SerializeField] private List<GameObject> listGame = new List<GameObject>();
    [SerializeField] public Transform gameRoot;
    
    [SerializeField] public Transform canvas_2;
    public GameObject buttonPause;
    [SerializeField] public GameObject panelQuitPrefab;

    [SerializeField] public RenderTexture videoTexture;

    /// <summary>
    /// Indexed by platformId, so it needs an entry at every id used, e.g. id 16 needs at least 17
    /// prefabs.
    /// </summary>
    [SerializeField] public List<GameObject> GameType;

    [SerializeField] public List<GameObject> listCharacter;

    /// <summary>
    /// Index of the game on screen; it starts at 0 because CreateListPartGame shows listGame[0].
    /// </summary>
    private int serialStep;


    private void Start()
    {
        serialStep = 0;

        // Opening the quit panel calls OnApplicationPause(true) and closing it calls
        // OnApplicationPause(false).
        buttonPause.GetComponent<Button>().onClick.AddListener(() =>
        {
            CheckAndCreatePanelQuit(res =>
            {
                OnApplicationPause(res);
            });

        });

    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CheckAndCreatePanelQuit(res =>
            {
                OnApplicationPause(res);
            });
        }

    }

    public void CreateListPartGame()
    {
        List<Games> listGames = APIRequest.instance.dataListGame.games;
        for (int i = 0; i < listGames.Count; i++)
        {

            // platformId both picks the prefab and decides which component gets the game id.
            int gameTypeId = listGames[i].platformId;
            GameObject newMainGameObject = Instantiate(this.GameType[gameTypeId], this.gameRoot);
            // Ids 8 and 11 share the speech controller and differ only in ISpeakLoai1; ids 7 and
            // 16 share VideoGame with typeVideo 1 or 2. Other ids get a prefab but no id.
            switch (gameTypeId)
            {
                case 1:
                    newMainGameObject.GetComponent<BindingDatasGame1>().gameID = listGames[i].id;
                    break;
                case 2:
                    newMainGameObject.GetComponent<BindingDatasGame2>().gameID = listGames[i].id;
                    break;
                 case 4:
                    newMainGameObject.GetComponent<BindingDatasGame4>().gameID = listGames[i].id;
                    break;
                case 3:
                    newMainGameObject.GetComponent<GameKeoThaController>().gameId = listGames[i].id;
                    break;
                case 8:
                    newMainGameObject.GetComponent<GameSpeechController>().gameId = listGames[i].id;
                    newMainGameObject.GetComponent<GameSpeechController>().ISpeakLoai1 = true;
                    break;
                case 11:
                    newMainGameObject.GetComponent<GameSpeechController>().gameId = listGames[i].id;
                    newMainGameObject.GetComponent<GameSpeechController>().ISpeakLoai1 = false;
                    break;
                case 7:
                    newMainGameObject.GetComponent<VideoGame>().gameId = listGames[i].id;
                    newMainGameObject.GetComponent<VideoGame>().typeVideo = 1;
                    break;
                case 6:
                    newMainGameObject.GetComponent<NumberController>().gameId = listGames[i].id;
                    break;
                case 13:
                    newMainGameObject.GetComponent<Game2NewController>().gameId = listGames[i].id;
                    break;
                case 12:
                    newMainGameObject.GetComponent<BindingDatasGame12>().gameID = listGames[i].id;
                    break;
                    case 14:
                    newMainGameObject.GetComponent<GameFlashCardManager>().gameID = listGames[i].id;
                    break;
                    case 15:
                    newMainGameObject.GetComponent<GameThuyetTrinhManager>().gameID = listGames[i].id;
                    break;
                case 16:
                    newMainGameObject.GetComponent<VideoGame>().gameId = listGames[i].id;
                    newMainGameObject.GetComponent<VideoGame>().typeVideo = 2;
                    break;
            }

            listGame.Add(newMainGameObject);
        }

        // Releasing frees the texture's GPU memory; Unity recreates it when the texture is next
        // used.
        videoTexture.DiscardContents();
        videoTexture.Release();
        // The game list must not be empty; with no games this index throws.
        listGame[0].SetActive(true);
        loadingPanelController.panelLoading.gameObject.SetActive(false);
        // Pairs with AgeCalculator.begin to log the whole load time in seconds.
        AgeCalculator.end = DateTime.Now;
        Debug.Log("Total times load a game part: " + (AgeCalculator.end.Subtract(AgeCalculator.begin)).TotalSeconds);
        // NextStep updates this step id and start time for each later step.
        HomeManager.idStep = listGames[0].id;
        HomeManager.instance.timeStartStep = DateTime.Now;
    }
    /// <summary>
    /// Makes the texture the active target, clears its depth and color to transparent, then
    /// restores the previous target.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    /// <summary>
    /// With 3 games, the first two calls show index 1, then 2. The third call finds serialStep 3,
    /// hides every game, sets _StartUpPoint and returns before idStep changes. For one part code,
    /// each finished step is also logged.
    /// </summary>
    public void NextStep(int idGame)
    {
        if (HomeManager.instance.part_Code == "L1U01B01P01")
        {
            Debug.Log("HOC XONG STEP" + idGame);
            StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), idGame.ToString(), "9"));

        }
        serialStep++;
        // Stops any speech recording left running by the finished game before the switch.
        SpeechRecognizer.StopIfRecording();

        for (int i = 0; i < listGame.Count; i++)
        {
            if (serialStep < listGame.Count)
            {
                if (i == serialStep)
                {
                    listGame[i].SetActive(true);
                    // Video steps hide the pause button; all others show it.
                    if(listGame[i].tag == "Video")
                    {
                        buttonPause.gameObject.SetActive(false);
                    }
                    else
                    {
                        buttonPause.gameObject.SetActive(true);
                    }

                }
                else
                {
                    listGame[i].SetActive(false);
                }
            }
            else
            {
                listGame.ForEach(game => game.SetActive(false));
                HomeManager.instance._StartUpPoint = true;

                return;
            }
        }

        // This reads the API list directly, so listGame and games must share order and length.
        HomeManager.idStep = APIRequest.instance.dataListGame.games[serialStep].id;
        HomeManager.instance.timeStartStep = DateTime.Now;
    }

    /// <summary>
    /// Time.timeScale is global, so it is set back to 1 here, or Home would stay frozen after the
    /// unload.
    /// </summary>
    public void OnClickQuitGame()
    {
        HomeManager.instance.PanelHome.SetActive(true);
        Time.timeScale = 1;
        SoundManager.instance.PlayFxAndMusic();
        SceneManager.UnloadSceneAsync("Game");
    }

    /// <summary>
    /// Unity also calls this when the app goes to or returns from the background. Resuming happens
    /// only when no quit panel exists, so returning with the panel open keeps everything paused.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
       
        if (pause)
        {
            // The tagged video's child 0 must hold the VideoPlayer.
            GameObject videoPlay = GameObject.FindGameObjectWithTag("Video");
            if (videoPlay != null)
            {

                if(videoPlay.activeSelf)
                {
                videoPlay.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();

                }
            }
            Time.timeScale = 0;

            SoundManager.instance.PauseFxAndMusic();
            // For unit 48 only, the pause is logged with the current step id.
            if (HomeManager.idUnit == 48)
            {
                StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), HomeManager.idStep.ToString(), "15"));
            }
            Debug.Log("PAUSE");
        }
        else
        {

            // CheckAndCreatePanelQuit destroys the panel with DestroyImmediate before calling with
            // false, so this check finds no panel; a deferred Destroy would leave it findable
            // until frame end.
            if (NoPanelQuitExists())
            {

                GameObject videoPlay = GameObject.FindGameObjectWithTag("Video");
                if (videoPlay != null)
                {

                    if (videoPlay.activeSelf)
                    {
                        videoPlay.transform.GetChild(0).GetComponent<VideoPlayer>().Play();

                    }
                }
                SoundManager.instance.PlayFxAndMusic();
                Time.timeScale = 1;

            }
            else
            {

                // A quit panel is still open, e.g. when the app returns from the background, so
                // everything stays paused.
                GameObject videoPlay = GameObject.FindGameObjectWithTag("Video");
                if (videoPlay != null)
                {

                    if (videoPlay.activeSelf)
                    {
                        videoPlay.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();

                    }
                }
                Time.timeScale = 0;
                SoundManager.instance.PauseFxAndMusic();
            }
        }
    }

    /// <summary>
    /// Does nothing while the rating scene is loaded. Otherwise it toggles the quit panel: it
    /// pauses and creates the panel if there is none, or destroys it and calls with false.
    /// </summary>
    private void CheckAndCreatePanelQuit(Action<bool> action)
    {
        if (SceneManager.GetSceneByName("PartRating").isLoaded == false)
        {
            GameObject panelQuit = GameObject.FindGameObjectWithTag("PanelQuit");
            if (panelQuit == null)
            {
                action(true);
                panelQuit = Instantiate(panelQuitPrefab, canvas_2);
            }
            else
            {
                DestroyImmediate(panelQuit);
                action(false);
            }
        }

    }

    private bool NoPanelQuitExists()
    {
        if (GameObject.FindGameObjectWithTag("PanelQuit") == null)
        {
            return true;
        }
        return false;
    }
}
