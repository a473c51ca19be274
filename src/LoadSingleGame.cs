/*
 * Downloads and registers the media that the exercises in APIRequest.instance.dataListGame need
 * before a game session starts. Start calls PrepareListGame, which creates a scoring StepInfo for
 * each game and calls FillResoucreGame. That method reads the exercise's Data from
 * APIRequest.instance.dicData and takes the platform number before the first dot of platform_code.
 * It then adds the files that platform will fetch to totalFileLoad and runs the matching loader.
 * Most loaders store a ResourceGame in the static GameDataPool.resources under the exercise id,
 * filling its sprite, audio and video lists from download coroutines as they finish, while videos
 * and speech audio go to files under persistentDataPath and only their paths are kept. fileLoaded
 * rises as downloads finish or cached files are found, Update turns it into percent each frame and
 * abandons the load after 30 seconds offline, and HomeManager.instance.keyLoadVideo decides
 * whether a file already on disk is reused.
 */
using Firebase.Analytics;
using Lean.Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake stores this component in the static instance, so when a second one wakes it takes that
/// slot. A LoadingPanelController on the same GameObject is required, because Awake reads it and
/// the panel it refers to.
/// </summary>
public class LoadSingleGame : MonoBehaviour
{
   
    /// <summary>
    /// Static handle written in Awake. Code outside this class uses it to reach the loader and its
    /// progress counters without a scene lookup.
    /// </summary>
    public static LoadSingleGame instance;

    /// <summary>
    /// Taken from the same GameObject in Awake. Update reads its panelLoading to learn whether the
    /// loading panel is still on screen, and the offline timer only runs while it is.
    /// </summary>
    LoadingPanelController loadingPanelController;
    /// <summary>
    /// PanelLoading component on the same panel object. Update deactivates its GameObject when
    /// loading is abandoned, which also turns off the offline check that depends on that panel
    /// being active.
    /// </summary>
    PanelLoading panelLoading;


    /// <summary>
    /// Expected number of file completions for the whole list. CountingTotalFiles adds each
    /// exercise's share before that exercise's downloads start, so the total already includes every
    /// file whose callback could run. Start resets it to 0.
    /// </summary>
    [HideInInspector] public int totalFileLoad;
    /// <summary>
    /// Raised by download callbacks, by LoadImage and LoadAudioClip on success, and by the video
    /// and speech loaders when a cached file is found. Coroutines run on Unity's main thread, so
    /// these increments never race each other.
    /// </summary>
    [HideInInspector] public int fileLoaded;
    /// <summary>
    /// Ratio written by Update each frame from fileLoaded and totalFileLoad. For example, 3
    /// completions out of 12 expected files give 0.25. It holds 0 until the first exercise sets
    /// isStartGetResourcesGame.
    /// </summary>
    [HideInInspector] public float percent;
    /// <summary>
    /// Counts failed requests in the image, speech audio and video loaders. Each failed attempt
    /// adds one, so a URL that keeps failing raises it once per retry. Start sets it back to 0.
    /// </summary>
    [HideInInspector] public int errorTimesDownload = 0;
    /// <summary>
    /// Number of video files included in totalFileLoad. Each Cal_TotalFilesPlatform method that
    /// counts a video raises this and totalFileLoad together, so it is always at most
    /// totalFileLoad.
    /// </summary>
    [HideInInspector] public int videoFilesNumber;

    /// <summary>
    /// Set to true by FillResoucreGame once an exercise with non-null Data is found. Update
    /// recomputes percent only while it is true, and Start sets it back to false.
    /// </summary>
    bool isStartGetResourcesGame = false;

    /// <summary>
    /// Public access to the flag above. Setting it to false from outside stops Update from
    /// recomputing percent, and percent then keeps its last value.
    /// </summary>
    public bool IsStartGetResourcesGame
    {
        get
        {
            return isStartGetResourcesGame;
        }
        set
        {
            isStartGetResourcesGame = value;
        }
    }

    /// <summary>
    /// Static, so it keeps its value across scene loads and instances. When it is true, Start still
    /// resets the counters, but PrepareResources skips both the pool reset and the downloads, so
    /// GameDataPool.resources keeps whatever the previous load put there.
    /// </summary>
    public static bool isReplay;
    /// <summary>
    /// Publishes the instance and caches both panel components before Start runs. If
    /// LoadingPanelController is missing, or its panelLoading is unassigned, the GetComponent chain
    /// throws here.
    /// </summary>
    void Awake()
    {
        instance = this;
        loadingPanelController = GetComponent<LoadingPanelController>();
        panelLoading = loadingPanelController.panelLoading.GetComponent<PanelLoading>();
    }

    /// <summary>
    /// All counters are cleared before PrepareResources starts any coroutine, so percent measures
    /// this load alone and starts from 0.
    /// </summary>
    void Start()
    {
        isStartGetResourcesGame = false;
        totalFileLoad = 0;
        fileLoaded = 0;
        percent = 0;
        errorTimesDownload = 0;
        videoFilesNumber = 0;

        // The static isReplay selects between a fresh load (false) and reuse of the existing pool
        // (true).
        PrepareResources(isReplay);
    }

    /// <summary>
    /// Seconds spent offline while the loading panel is active. Nothing in this class resets it, so
    /// separate short outages during one load add up toward the 30 second limit.
    /// </summary>
    float timer;
    void Update()
    {
        // The connection is checked every frame, but time is only counted while the loading panel
        // is visible. Time offline after the panel closes is therefore ignored.
        if (!CheckInternetConnection.CheckConnectionNow() && loadingPanelController.panelLoading.gameObject.activeSelf)
        {
            timer += Time.deltaTime;
            // After 30 seconds in total without a connection, loading is abandoned. The cached
            // video folder and its keys are removed so a later attempt does not reuse partial
            // files. The loading panel is hidden, so this runs once and LoadingPanelController's
            // own 30 second limit does not repeat it. Then the home panel and a localized popup
            // are shown and the Game scene is unloaded.
            if (timer >= 30)
            {
                DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/VideoGame");
                if (dir.Exists)
                {
                    // Deleting recursively removes the folder together with every file inside it,
                    // including any file a running LoadVideoPlayer request is still writing to.
                    dir.Delete(true);
                }
                // Emptying the shared dictionary makes every later video or speech-audio load miss
                // its cache check and download again.
                HomeManager.instance.keyLoadVideo.Clear();
                panelLoading.gameObject.SetActive(false);

                HomeManager.instance.PanelHome.SetActive(true);
                // The popup is parented under the object tagged PopupRoot. If no object has that
                // tag, FindGameObjectWithTag returns null and reading its transform throws before
                // the scene is unloaded.
                GameObject popUp = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao,GameObject.FindGameObjectWithTag("PopupRoot").transform);
                // Moving it to the last sibling makes it render above the other children of
                // PopupRoot, so it is not hidden behind earlier popups.
                popUp.transform.SetAsLastSibling();
                popUp.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
                // The message text comes from Lean Localization by the key
                // message/networkDisconnected, so it follows the current language.
                popUp.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
                // Unloading is asynchronous; the rest of this frame, including the percent update
                // below, still runs.
                SceneManager.UnloadSceneAsync("Game");
            }
        }
        // The guard prevents dividing by zero before any exercise has counted a file. With float
        // division, 0/0 would give NaN rather than throw, and NaN would spread into any progress
        // bar that reads percent.
        if (isStartGetResourcesGame && totalFileLoad != 0)
        {
            // Both counters are cast before dividing so the ratio is fractional. For example, 5
            // loaded out of 8 gives 0.625, while integer division would give 0.
            percent = (float)fileLoaded / totalFileLoad;
            Debug.Log(fileLoaded + " / " + totalFileLoad);
        }

    }


    /// <summary>
    /// A false loadType means a fresh load: the pool is reset, then filled. A true loadType, the
    /// replay case, does neither, and the pool and APIRequest.instance.upPoint stay as they were.
    /// </summary>
    private void PrepareResources(bool loadType)
    {
        if (!loadType)
        {
            // This must come first. Every loader calls GameDataPool.resources.Add with its
            // exercise id, which throws ArgumentException if the id is still in the pool from an
            // earlier load, and NullReferenceException if the dictionary was never created.
            CheckConditionForDataPool();
            PrepareListGame();
        }
    }

    /// <summary>
    /// Guarantees that GameDataPool.resources exists and is empty. Clear removes only the
    /// references held by the dictionary; the sprites, clips and textures from before are not
    /// destroyed here.
    /// </summary>
    private void CheckConditionForDataPool()
    {
        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }
        else
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    /// <summary>
    /// Replaces APIRequest.instance.upPoint with a fresh object that gets one StepInfo per game,
    /// keyed by the game id as a string. At the same time it starts loading each game's resources.
    /// Resource loading for a game starts before that game's step entry is added.
    /// </summary>
    private void PrepareListGame()
    {
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

        // Games are processed in list order, but their downloads all run at once, so their
        // callbacks can finish in any order.
        DataPartDetail exerciseData = APIRequest.instance.dataListGame;
        for (int i = 0; i < exerciseData.games.Count; i++)
        {
            FillResoucreGame(exerciseData.games[i].id);
            StepInfo  stepInfo = new StepInfo();
            // Games whose platformId is 7 start with point set to 100; all others keep StepInfo's
            // default. This check reads the game list's platformId, while FillResoucreGame picks
            // the loader from the Data's platform_code.
            if (exerciseData.games[i].platformId == 7)
            {
                stepInfo.point = 100;
            }
            // The key is the game id as a string, so two games with the same id make Add throw and
            // stop the loop. Later games then get neither resources nor step entries.
            APIRequest.instance.upPoint.steps.Add(exerciseData.games[i].id.ToString(), stepInfo);
            // An empty result dictionary is created now so that code recording rounds can add
            // InfoPerRound entries without a null check.
            APIRequest.instance.upPoint.steps[exerciseData.games[i].id.ToString()].result = new Dictionary<string, InfoPerRound>();
        }
    }

    /// <summary>
    /// Public entry point for loading one exercise. It finds the Data, takes the platform number
    /// from the part of platform_code before the first dot, and then counts and loads. For example,
    /// "13.2" splits into "13" and "2" and gives 13, and "7" with no dot gives 7. int.Parse throws
    /// FormatException if that first part is not a whole number.
    /// </summary>
    public void FillResoucreGame(int exerciseid)
    {
        Data dataGame = APIRequest.instance.dicData[exerciseid.ToString()];
        // A null Data entry leaves the exercise with nothing counted, no pool entry and the flag
        // unchanged.
        if (dataGame == null)
        {
            return;
        }
        int platformId = int.Parse(dataGame.platform_code.Split('.')[0]);
        // Set before the switch, so it becomes true even for a platform number that has no case
        // below.
        isStartGetResourcesGame = true;

        // Each case passes its own number to CountingTotalFiles before calling its loader. That
        // way the exercise's expected files are in totalFileLoad before any of its callbacks can
        // raise fileLoaded. Each Cal_TotalFilesPlatform_N method must count exactly what its
        // loader fetches, or percent will not end at 1. Numbers without a case, such as 5, 9 or
        // 10, are neither counted nor loaded.
        switch (platformId)
        {
            case 6:
                CountingTotalFiles(exerciseid.ToString(), 6);
                GetDataGameVietChu(exerciseid.ToString());
                break;
            case 11:
                CountingTotalFiles(exerciseid.ToString(), 11);
                GetDataGameSpeechLoai2(exerciseid.ToString());
                break;
            case 3:
                CountingTotalFiles(exerciseid.ToString(), 3);
                GetDataGameKeoTha(exerciseid.ToString());
                break;
            case 1:
                CountingTotalFiles(exerciseid.ToString(), 1);
                AddKey(exerciseid.ToString());
                break;
            case 2:
                CountingTotalFiles(exerciseid.ToString(), 2);
                AddKey_2(exerciseid.ToString());
                break;
            case 8:
                CountingTotalFiles(exerciseid.ToString(), 8);
                GetDataGameSpeech(exerciseid.ToString());
                break;
            case 4:
                CountingTotalFiles(exerciseid.ToString(), 4);
                AddKey_4(exerciseid.ToString());
                break;
            case 7:
                CountingTotalFiles(exerciseid.ToString(), 7);
                GetDataGameVideo(exerciseid.ToString());
                break;
            case 13:
                CountingTotalFiles(exerciseid.ToString(), 13);
                GetDataGame2New(exerciseid.ToString());
                break;
            case 12:
                CountingTotalFiles(exerciseid.ToString(), 12);
                AddKey_12(exerciseid.ToString());
                break;
            case 14:
                CountingTotalFiles(exerciseid.ToString(), 14);
                GetDataGameFlashCard(exerciseid.ToString());
                break;
            case 15:
                CountingTotalFiles(exerciseid.ToString(), 15);
                GetDataGameThuyetTrinh(exerciseid.ToString());
                break;
            case 16:
                CountingTotalFiles(exerciseid.ToString(), 16);
                GetDataGameKaraoke(exerciseid.ToString());
                break;
        }
    }

    /// <summary>
    /// Loader for platform 1. It registers an empty ResourceGame under the exercise id first, so
    /// other code finds the entry at once while its lists fill in later. It then starts downloads
    /// for the background image and video, each answer's step images and voices, each selection's
    /// images, and the question voices.
    /// </summary>
    private void AddKey(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        // The pool's Add throws ArgumentException if this exercise id is already registered, for
        // example when the same exercise appears twice in the game list.
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        // The "bg" list is created inside the callback, so the key exists only after the image has
        // arrived. This overload retries failures on its own and calls back only on success, which
        // is why isDownloadDone is set to true without checking res_2.
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
            
        }
       
        // The video is not held in memory. LoadVideoPlayer streams it to a file, and the pool
        // records the local path from GetVideoInGame straight away. The entry is marked done while
        // the download may still be in progress.
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            // The video is stored under the key "videoBg", while its resourceName is "video";
            // lookups by key must use "videoBg".
            resourceUni.allVideo.Add("videoBg", list);
        }
       

        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // Each answer gets its own "step" + id list, created even when the answer has no images,
        // so readers can rely on the key existing. For example, answer id 42 gives "step42". Two
        // answers with the same id would make Add throw.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    // temp copies j so that each lambda keeps its own index. A C# for-loop
                    // variable is shared by all iterations, so a lambda capturing j directly would
                    // see the value j has when the callback finally runs.
                    int temp = j;
                    // Sprites are named after their position in the answer's resource list: "0",
                    // "1" and so on. Items are added to listImages in the order the downloads
                    // finish, so list order can differ from position; look items up by
                    // resourceName.
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        // The three-argument image overload only calls back after a success, so
                        // this check does not filter anything for images. The same pattern in the
                        // audio blocks does skip failed clips.
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
        

        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        // Every selection gets a "select" + id list, and its sprites are named by their position
        // within that selection's resources. The Count check only skips a loop that would run zero
        // times anyway.
        if (listAddintionItems.Count > 0)
        {
            for (int i = 0; i < listAddintionItems.Count; i++)
            {
                List<MappingInfo> listMappingInfo = listAddintionItems[i].resource;

                List<Sprite_Details> listImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + listAddintionItems[i].id, listImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }

        // This is a second pass over the same answers, this time for voices. Audio uses the
        // separate allAudio dictionary, so the same "step" + id key can exist in both dictionaries
        // without a clash.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    // Step voices are named by resource position, the same names their images get.
                    // A clip whose request fails never reaches the list and is never counted.
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
       
        // Get Audio For Question
        List<Question> listQuestionGame = dataGame.questions;
        // All question voices of the exercise share a single "audio" list. Each clip is named by
        // its question id, for example "7" for question id 7, not by its position in the list.
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                // Audio goes through the WWW-based loader. A failed request reaches this callback
                // with false and is not counted.
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }
        
    }

    /// <summary>
    /// Loader for platform 2. It fetches the same resources as AddKey, under the same keys and
    /// names. Its files are counted by Cal_TotalFilesPlatform_2, which counts what
    /// Cal_TotalFilesPlatform_1 counts.
    /// </summary>
    private void AddKey_2(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
        
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            // The video key is "videoBg" here too, the same key AddKey uses.
            resourceUni.allVideo.Add("videoBg", list);
        }
        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // One "step" + id sprite list per answer, filled in download-completion order and named by
        // resource position.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        // Each selection's images go into its own "select" + id list, named by their position
        // within that selection.
        if (listAddintionItems.Count > 0)
        {
            for (int i = 0; i < listAddintionItems.Count; i++)
            {
                List<MappingInfo> listMappingInfo = listAddintionItems[i].resource;

                List<Sprite_Details> listImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + listAddintionItems[i].id, listImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }
        // Step voices go into allAudio under the same "step" + id keys as the step sprites.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
       
        // Get Audio For Question
        List<Question> listQuestionGame = dataGame.questions;
        // Question voices are gathered in the shared "audio" list and named by question id.
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }
    }

    /// <summary>
    /// Loader for platform 4. Besides the usual background, selection and question-voice downloads,
    /// it fetches question images into "question". It splits each answer's resources by their bool
    /// value: the true items go to "step" + id and the false items to "touch" + id. Only the true
    /// items' voices are downloaded, which Cal_TotalFilesPlatform_4 counts the same way.
    /// </summary>
    private void AddKey_4(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {


                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
        
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
        // Get Spites For Question

        List<Question> listQuestionGame = dataGame.questions;
        // Question images share one "question" list and are named by question id. The list of
        // questions read here is reused for the voice pass further down.
        List<Sprite_Details> listQues = new List<Sprite_Details>();
        resourceUni.allSprite.Add("question", listQues);
        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].image))
            {
                int temp = i;
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].image), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Sprite_Details spr = new Sprite_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.sprite = res;
                        spr.isDownloadDone = res_2;

                        listQues.Add(spr);

                        fileLoaded++;
                    }
                }));
            }

        }

        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;
            // This collects the items whose value is true, keeping their original order. Their
            // sprites are named by position in this filtered list, not in the full resource list.
            // For example, resources [false, true, true] give the two true items the names "0" and
            // "1".
            List<Node> listAnswerGameDetailDung = new List<Node>();
            for (int n = 0; n < listAnswerGameDetail.Count; n++)
            {
                if (listAnswerGameDetail[n].value == true)
                {
                    listAnswerGameDetailDung.Add(listAnswerGameDetail[n]);
                }
            }
            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetailDung.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetailDung[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetailDung[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }



            // The items whose value is false go into "touch" + id, again named by position within
            // their own filtered list. In the example above, the first resource becomes "0" in the
            // touch list.
            List<Node> listAnswerGameDetailSai = new List<Node>();
            for (int n = 0; n < listAnswerGameDetail.Count; n++)
            {
                if (listAnswerGameDetail[n].value == false)
                {
                    listAnswerGameDetailSai.Add(listAnswerGameDetail[n]);
                }
            }
            List<Sprite_Details> listTouchImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("touch" + listGameAnswer[i].id, listTouchImages);
            for (int j = 0; j < listAnswerGameDetailSai.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetailSai[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetailSai[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listTouchImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

       

        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        if (listAddintionItems.Count > 0)
        {
            // foreach reads each selection directly. The keys and sprite names are the same as in
            // the index loops of the other loaders.
            foreach (AdditionalItems addItems in listAddintionItems)
            {
                List<MappingInfo> listMappingInfo = addItems.resource;

                List<Sprite_Details> listSelectImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + addItems.id, listSelectImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listSelectImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }
        // Get Audio For Question
        List<Audio_Details> listAudio = new List<Audio_Details>();
        // One "audio" list for the question voices, named by question id like the question images
        // above.
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }

        // Voices are fetched only for items whose value is true, but each is named by j, its
        // position in the full resource list. With resources [false, true], the voice is named "1"
        // while the matching sprite in "step" + id is named "0".
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    if (listAnswerGameDetail[j].value == true)
                    {
                        int temp = j;
                        StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Audio_Details spr = new Audio_Details();
                                spr.resourceName = temp.ToString();
                                spr.audio = res;
                                spr.isDownloadDone = res_2;

                                listAudios.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }

                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 12. It fetches the same kinds of resources as AddKey under the same
    /// keys, and reads selections with foreach. Cal_TotalFilesPlatform_12 counts the same set.
    /// </summary>
    private void AddKey_12(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
       
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // Step sprites go into "step" + id lists, named by resource position.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        if (listAddintionItems.Count > 0)
        {
            foreach (AdditionalItems addItems in listAddintionItems)
            {
                List<MappingInfo> listMappingInfo = addItems.resource;

                List<Sprite_Details> listImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + addItems.id, listImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }

        // Step voices go into allAudio under the matching "step" + id keys.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Get Audio For Question
        List<Question> listQuestionGame = dataGame.questions;
        // Question voices are kept in the shared "audio" list and named by question id.
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }
       
    }

    /// <summary>
    /// Loader for platform 13. It fetches the same set as AddKey but starts the video before the
    /// background image, and the question voices before the step images. Because every result lands
    /// under a fixed key, the order in which downloads start does not change where anything is
    /// stored.
    /// </summary>
    private void GetDataGame2New(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
        
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
       

        // Get Audio For Question
        List<Question> listQuestionGame = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }

        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // Step sprites are named by resource position within each answer.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Get Audio For Step


        for (int i = 0; i < listGameAnswer.Count; i++)
        {

            // The same answers are read again for voices, which go into allAudio under the "step"
            // + id keys.
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        // Selection images follow last, in "select" + id lists named by position.
        if (listAddintionItems.Count > 0)
        {
            foreach (AdditionalItems addItems in listAddintionItems)
            {
                List<MappingInfo> listMappingInfo = addItems.resource;

                List<Sprite_Details> listImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + addItems.id, listImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Registers a pool entry for the exercise and fetches only its background video, under
    /// "videoBg", and its background image, under "bg".
    /// </summary>
    private void GetDataGameKeoThaNew(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);

        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
     
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
    }
    /// <summary>
    /// Loader for platform 14. Only the sprite and audio dictionaries are created here. Each
    /// question can add a voice to "audio" and an image to "quesImg", both named by question id,
    /// and Cal_TotalFilesPlatform_14 counts those same two per question.
    /// </summary>
    private void GetDataGameFlashCard(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];

        List<Question> listQuestion = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);

        for (int i = 0; i < listQuestion.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestion[i].voice))
            {
                // Each download block copies i into its own temp, so the voice and image callbacks
                // for one question read the same question when they run.
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestion[temp].voice), listQuestion[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestion[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

            if (!string.IsNullOrEmpty(listQuestion[i].image))
            {
                int temp = i;
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listQuestion[temp].image), listQuestion[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Sprite_Details spr = new Sprite_Details();
                        spr.resourceName = listQuestion[temp].id.ToString();
                        spr.sprite = res;
                        spr.isDownloadDone = res_2;

                        listQuesImg.Add(spr);

                        fileLoaded++;
                    }
                }));
            }
        }
    }
    /// <summary>
    /// Loader for platform 15. Each question can add a voice to "audio", an image to "quesImg" and
    /// a video file through LoadVideoGameTT. Cal_TotalFilesPlatform_15 counts all three kinds per
    /// question.
    /// </summary>
    private void GetDataGameThuyetTrinh(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];

        List<Question> listQuestion = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);

        for (int i = 0; i < listQuestion.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestion[i].voice))
            {
                int temp = i;

                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestion[temp].voice), listQuestion[temp].id.ToString(), (res, res_2) =>
                {
                    
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestion[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                        // This log and the one in the image callback mark each completed voice and
                        // image, so progress for this platform can be followed in the console.
                        Debug.Log("LoadVoice");
                    }
                }));

            }

            if (!string.IsNullOrEmpty(listQuestion[i].image))
            {
                int temp = i;
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listQuestion[temp].image), listQuestion[temp].id.ToString(), (res, res_2) =>
                {

                    if (res_2)
                    {
                        Sprite_Details spr = new Sprite_Details();
                        spr.resourceName = listQuestion[temp].id.ToString();
                        spr.sprite = res;
                        spr.isDownloadDone = res_2;

                        listQuesImg.Add(spr);

                        fileLoaded++;
                        Debug.Log("LoadImage");
                    }
                }));
            }

            if (!string.IsNullOrEmpty(listQuestion[i].video))
            {
                int temp = i;

                // The video file and its keyLoadVideo key are named after the question id, not the
                // exercise id. isVideoInGame is passed as false.
                StartCoroutine(LoadVideoGameTT(listQuestion[i].id.ToString(), listQuestion[i].video, false));

                // The path is recorded and marked done straight away, before LoadVideoGameTT has
                // finished writing the file.
                string pathVideo = LocalPathUtils.GetVideoInGameTT(listQuestion[i].id.ToString());
                Video_Details vid = new Video_Details();
                vid.resourceName = "video";
                vid.url_Video = pathVideo;
                vid.isDownloadDone = true;

                List<Video_Details> list = new List<Video_Details>();
                list.Add(vid);

                // The key uses the question's position in the list. If only the third question has
                // a video, the one key is "video2", with no "video0" or "video1".
                resourceUni.allVideo.Add("video" + temp, list);
            }
        }
    }
    /// <summary>
    /// Loader for platform 16. It fetches only the exercise video, with isVideoInGame set to false,
    /// and stores it under "video" rather than "videoBg".
    /// </summary>
    private void GetDataGameKaraoke(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);

        Data dataGame = APIRequest.instance.dicData[exerciseid];

        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, false));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("video", list);
        }
    }
    /// <summary>
    /// Loader for platform 3. It fetches the background video and image, question voices into
    /// "audio", question images into "quesImg", step images and voices, and selection images.
    /// Cal_TotalFilesPlatform_3 counts this same set.
    /// </summary>
    private void GetDataGameKeoTha(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
       
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
        
        List<Question> listQuestionGame = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }

        // Question images go into "quesImg", named by question id, in the order the downloads
        // finish.
        List<Sprite_Details> listQuesImg = new List<Sprite_Details>();
        resourceUni.allSprite.Add("quesImg", listQuesImg);
        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].image))
            {
                int temp = i;
                StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].image), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Sprite_Details spr = new Sprite_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.sprite = res;
                        spr.isDownloadDone = res_2;

                        listQuesImg.Add(spr);

                        fileLoaded++;
                    }
                }));
            }

        }
        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // Step sprites are stored per answer and named by resource position.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
        // Step voices are stored per answer in allAudio under the same keys as the step sprites.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }
        // Get Sprites For Selections
        List<AdditionalItems> listAddintionItems = dataGame.selections;
        // Selection images go last into "select" + id lists.
        if (listAddintionItems.Count > 0)
        {
            foreach (AdditionalItems addItems in listAddintionItems)
            {
                List<MappingInfo> listMappingInfo = addItems.resource;

                List<Sprite_Details> listImages = new List<Sprite_Details>();
                resourceUni.allSprite.Add("select" + addItems.id, listImages);

                for (int j = 0; j < listMappingInfo.Count; j++)
                {
                    if (!string.IsNullOrEmpty(listMappingInfo[j].image))
                    {
                        int temp = j;
                        StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listMappingInfo[temp].image), temp.ToString(), (res, res_2) =>
                        {
                            if (res_2)
                            {
                                Sprite_Details spr = new Sprite_Details();
                                spr.resourceName = temp.ToString();
                                spr.sprite = res;
                                spr.isDownloadDone = res_2;

                                listImages.Add(spr);

                                fileLoaded++;
                            }
                        }));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loader for platform 8. The background and step images are loaded as in the other loaders.
    /// The question voices are written to files by LoadAudioSpeech instead of being decoded into
    /// memory. Step voices are not fetched, which matches Cal_TotalFilesPlatform_8.
    /// </summary>
    private void GetDataGameSpeech(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
        

        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // These Audio_Details entries carry a file path in url_Audio instead of a clip in audio.
        List<Question> listQuestionGame = dataGame.questions;
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                // The cache name is the exercise id and the question index with a separator between:
                // exercise "123" with question 0 gives "123_0", apart from "12_30".
                StartCoroutine(LoadAudioSpeech(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), exerciseid + "_" + i));
                // The path is built from the same "AudioClip" folder and name passed to
                // LoadAudioSpeech. The entry is marked done before that download finishes.
                string pathAudio = LocalPathUtils.GetAudioGameSpeech("AudioClip", exerciseid + "_" + i);
                Audio_Details spr = new Audio_Details();
                spr.resourceName = listQuestionGame[temp].id.ToString();
                spr.url_Audio = pathAudio;
                spr.isDownloadDone = true;
                // The entry is added here rather than in a callback, so "audio" holds the
                // questions in list order, named by question id.
                listAudio.Add(spr);
            }

        }
      
    }

    /// <summary>
    /// Loader for platform 11. It fills a GameSpeechLoai2 object instead of a pool entry: a
    /// background texture or a video path, per-question sprite and clip arrays, answer ids,
    /// sentence lists and timeouts. Coroutines keep writing into the object after this method
    /// returns.
    /// </summary>
    private void GetDataGameSpeechLoai2(string exerciseid)
    {
        Data dataGame = APIRequest.instance.dicData[exerciseid];
        GameSpeechLoai2 gameSpeechLoai2 = new GameSpeechLoai2();
        // Without a background image the exercise video is fetched instead. Its path is built
        // directly: exercise "55" gives persistentDataPath + "/VideoGame/55.mp4".
        if (string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            gameSpeechLoai2.pathVideo = String.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid, "mp4");
        }
        else
        {
            // The background is kept as a Texture2D, not a Sprite. DownloadBgTexture retries until
            // it succeeds, so this callback runs once, with true.
            StartCoroutine(DownloadBgTexture(LocalPathUtils.domain + dataGame.image, (bool res, Texture2D res2) =>
            {
                gameSpeechLoai2.BgGameSpeech = res2;
                fileLoaded++;
            }));
        }

        // Both arrays have one slot per question, so LoadImage and LoadAudioClip can write by
        // index whatever order they finish in.
        gameSpeechLoai2.itemGameSpeech = new Sprite[dataGame.questions.Count];
        gameSpeechLoai2.audioQuesGameSpeech = new AudioClip[dataGame.questions.Count];
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            // This loader builds URLs with LocalPathUtils.domain plus the raw path, not
            // GetURLString. As Cal_TotalFilesPlatform_11 counts, a question without voice or
            // image starts no request for it, and its slot stays null.
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                StartCoroutine(LoadAudioClip(gameSpeechLoai2.audioQuesGameSpeech, LocalPathUtils.domain + dataGame.questions[i].voice, i));
            }
            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                StartCoroutine(LoadImage(gameSpeechLoai2.itemGameSpeech, LocalPathUtils.domain + dataGame.questions[i].image, i));
            }
        }

        // idCauHoi, listStringDapAnGameSpeech and listTimeOut each get one entry per answer in the
        // same pass, so index i refers to the same answer in all three.
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            
            gameSpeechLoai2.idCauHoi.Add(dataGame.answers[i].id.Value);
            // Collects the text of every resource of the answer, in order, as that answer's
            // sentence list.
            List<string> listSentence = new List<string>();
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                listSentence.Add(dataGame.answers[i].resource[j].text);
            }
            gameSpeechLoai2.listStringDapAnGameSpeech.Add(listSentence);
            // Each answer must have at least one resource, because resource[0] is read for the
            // timeout. The value goes through ToString and int.Parse: a timeout of 6 gives "6" and
            // then 6, a null timeout gives the default 4, and a value such as "4.5" makes
            // int.Parse throw FormatException.
            if (dataGame.answers[i].resource[0].timeout != null)
            {
                gameSpeechLoai2.listTimeOut.Add(int.Parse(dataGame.answers[i].resource[0].timeout.ToString()));
            }
            else
            {
                gameSpeechLoai2.listTimeOut.Add(4);
            }
            
        }
    }
    /// <summary>
    /// Loader for platform 6. It fetches the background video and image, step images and voices,
    /// and question voices. It fetches no selections or question images, matching
    /// Cal_TotalFilesPlatform_6.
    /// </summary>
    private void GetDataGameVietChu(string exerciseid)
    {
        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allSprite = new Dictionary<string, List<Sprite_Details>>();
        resourceUni.allAudio = new Dictionary<string, List<Audio_Details>>();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, true));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("videoBg", list);
        }
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(dataGame.image), (res, res_2) =>
            {
                Sprite_Details spr = new Sprite_Details();
                spr.resourceName = "bg";
                spr.sprite = res;
                spr.isDownloadDone = true;

                List<Sprite_Details> list = new List<Sprite_Details>();
                list.Add(spr);

                resourceUni.allSprite.Add("bg", list);
                fileLoaded++;
            }));
        }
        

        // Get Spites For Step
        List<Answer> listGameAnswer = dataGame.answers;
        // Step sprites are stored per answer and named by resource position.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Sprite_Details> listImages = new List<Sprite_Details>();
            resourceUni.allSprite.Add("step" + listGameAnswer[i].id, listImages);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].file_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].file_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Sprite_Details spr = new Sprite_Details();
                            spr.resourceName = temp.ToString();
                            spr.sprite = res;
                            spr.isDownloadDone = res_2;

                            listImages.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Step voices go into allAudio under the same "step" + id keys.
        for (int i = 0; i < listGameAnswer.Count; i++)
        {
            List<Node> listAnswerGameDetail = listGameAnswer[i].resource;

            List<Audio_Details> listAudios = new List<Audio_Details>();
            resourceUni.allAudio.Add("step" + listGameAnswer[i].id, listAudios);

            for (int j = 0; j < listAnswerGameDetail.Count; j++)
            {
                if (!string.IsNullOrEmpty(listAnswerGameDetail[j].voice_path))
                {
                    int temp = j;
                    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listAnswerGameDetail[temp].voice_path), temp.ToString(), (res, res_2) =>
                    {
                        if (res_2)
                        {
                            Audio_Details spr = new Audio_Details();
                            spr.resourceName = temp.ToString();
                            spr.audio = res;
                            spr.isDownloadDone = res_2;

                            listAudios.Add(spr);

                            fileLoaded++;
                        }
                    }));
                }
            }
        }

        // Get Audio For Question
        List<Question> listQuestionGame = dataGame.questions;
        // Question voices share the "audio" list and are named by question id.
        List<Audio_Details> listAudio = new List<Audio_Details>();
        resourceUni.allAudio.Add("audio", listAudio);

        for (int i = 0; i < listQuestionGame.Count; i++)
        {
            if (!string.IsNullOrEmpty(listQuestionGame[i].voice))
            {
                int temp = i;
                StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(listQuestionGame[temp].voice), listQuestionGame[temp].id.ToString(), (res, res_2) =>
                {
                    if (res_2)
                    {
                        Audio_Details spr = new Audio_Details();
                        spr.resourceName = listQuestionGame[temp].id.ToString();
                        spr.audio = res;
                        spr.isDownloadDone = res_2;

                        listAudio.Add(spr);

                        fileLoaded++;
                    }
                }));

            }

        }
    }

    /// <summary>
    /// Loader for platform 7. Only the video dictionary is created, and the exercise video is
    /// stored under "video" with isVideoInGame set to false.
    /// </summary>
    private void GetDataGameVideo(string exerciseid)
    {


        ResourceGame resourceUni = new ResourceGame();
        resourceUni.allVideo = new Dictionary<string, List<Video_Details>>();
        GameDataPool.resources.Add(exerciseid, resourceUni);



        Data dataGame = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            StartCoroutine(LoadVideoPlayer(exerciseid, false));
            string pathVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            // Exercises "516" to "519" record a path from GetVideoTrial in the "VideoGame1" folder
            // instead of GetVideoInGame. That is the folder LoadVideoPlayer writes these four ids
            // to, so the two id lists have to change together.
            List<string> listVideoTrialPath = new List<string>();
            listVideoTrialPath.Add("516");
            listVideoTrialPath.Add("517");
            listVideoTrialPath.Add("518");
            listVideoTrialPath.Add("519");
            // Equals is an exact ordinal comparison, so "0516" or " 516" would not match and would
            // fall back to the GetVideoInGame path.
            if (listVideoTrialPath.Any(a => a.Equals(exerciseid)))
            {
                pathVideo = LocalPathUtils.GetVideoTrial("VideoGame1",exerciseid);
            }
            Video_Details vid = new Video_Details();
            vid.resourceName = "video";
            vid.url_Video = pathVideo;
            vid.isDownloadDone = true;

            List<Video_Details> list = new List<Video_Details>();
            list.Add(vid);

            resourceUni.allVideo.Add("video", list);
        }

    }
    /// <summary>
    /// Counts what GetDataGameVietChu fetches. For example, an image and a video, two questions
    /// with voices, and one answer with three resources that each have a file and a voice give 1 +
    /// 1 + 2 + 6 = 10, with videoFilesNumber raised by 1.
    /// </summary>
    private void Cal_TotalFilesPlatform_6(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }
    }

    /// <summary>
    /// Counts up to two files per question, matching GetDataGameFlashCard. Five questions that each
    /// have a voice and an image add 10.
    /// </summary>
    private void Cal_TotalFilesPlatform_14(Data dataGame)
    {
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
    }
    /// <summary>
    /// Counts up to three files per question, video, voice and image, matching
    /// GetDataGameThuyetTrinh. Two questions with all three add 6.
    /// </summary>
    private void Cal_TotalFilesPlatform_15(Data dataGame)
    {
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].video))
            {
                totalFileLoad += 1;
            }
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
    }

    /// <summary>
    /// Counts only the exercise video, which is all GetDataGameKaraoke fetches.
    /// </summary>
    private void Cal_TotalFilesPlatform_16(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
    }
    /// <summary>
    /// Counts every kind of file GetDataGameKeoTha fetches: the background image and video,
    /// question voices and images, step files and voices, and selection images.
    /// </summary>
    private void Cal_TotalFilesPlatform_3(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }

        // Get Sprites For Selections
        for (int i = 0; i < dataGame.selections.Count; i++)
        {

            for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                {
                    totalFileLoad += 1;
                }

            }
        }
    }
    /// <summary>
    /// Counts what AddKey fetches: no question images, but step images and voices and selection
    /// images.
    /// </summary>
    private void Cal_TotalFilesPlatform_1(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }

        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }

        // Get Sprites For Selections
        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {

                for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                    {
                        totalFileLoad += 1;
                    }

                }
            }
        }
    }
    /// <summary>
    /// Counts what AddKey_2 fetches, the same set as for platform 1.
    /// </summary>
    private void Cal_TotalFilesPlatform_2(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }

        // Get Sprites For Selections
        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {

                for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                    {
                        totalFileLoad += 1;
                    }

                }
            }
        }
    }
    /// <summary>
    /// Counts step images but not step voices, since GetDataGameSpeech fetches no step voices.
    /// Question voices count once each even though they are written to files.
    /// </summary>
    private void Cal_TotalFilesPlatform_8(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

        }
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }
            }
        }
    }
    /// <summary>
    /// Counts for AddKey_4. All step images are counted, but only the voices of items whose value
    /// is true. An answer with [true: image and voice, false: image and voice] adds 2 images and 1
    /// voice, which makes 3.
    /// </summary>
    private void Cal_TotalFilesPlatform_4(Data dataGame)
    {
 
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                // AddKey_4 fetches voices only for the items whose value is true.
                if (dataGame.answers[i].resource[j].value && !string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }
        // Get Sprites For Selections
        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {

                for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                    {
                        totalFileLoad += 1;
                    }

                }
            }
        }
    }
    /// <summary>
    /// At most one file, so percent for this platform goes straight from 0 to 1 when the video is
    /// done.
    /// </summary>
    private void Cal_TotalFilesPlatform_7(Data dataGame)
    {
        // GetDataGameVideo fetches only the video, so nothing else is counted.
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
    }
    /// <summary>
    /// Counts for GetDataGameSpeechLoai2. An exercise with both an image and a video adds only 1,
    /// and videoFilesNumber stays the same. Question voices and images are counted one each.
    /// </summary>
    private void Cal_TotalFilesPlatform_11(Data dataGame)
    {
        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        // GetDataGameSpeechLoai2 fetches the video only when there is no picture.
        else if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }

        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
    }
    /// <summary>
    /// Counts the background image and video, question voices and images, and step images; step
    /// voices and selections are not counted.
    /// </summary>
    private void Cal_TotalFilesPlatform_10(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

            if (!string.IsNullOrEmpty(dataGame.questions[i].image))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }
            }
        }
    }
    /// <summary>
    /// Counts what GetDataGame2New fetches: the background, question voices, step images and
    /// voices, and selection images.
    /// </summary>
    private void Cal_TotalFilesPlatform_13(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }
        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }

        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }

        // Get Sprites For Selections
        for (int i = 0; i < dataGame.selections.Count; i++)
        {

            for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                {
                    totalFileLoad += 1;
                }

            }
        }
    }
    /// <summary>
    /// Counts what AddKey_12 fetches, the same set as for platform 1.
    /// </summary>
    private void Cal_TotalFilesPlatform_12(Data dataGame)
    {

        if (!string.IsNullOrEmpty(dataGame.image))
        {
            totalFileLoad += 1;
        }
        if (!string.IsNullOrEmpty(dataGame.video))
        {
            totalFileLoad += 1;
            videoFilesNumber += 1;
        }

        for (int i = 0; i < dataGame.questions.Count; i++)
        {
            if (!string.IsNullOrEmpty(dataGame.questions[i].voice))
            {
                totalFileLoad += 1;
            }
        }
        // Get Spites For Step
        for (int i = 0; i < dataGame.answers.Count; i++)
        {
            for (int j = 0; j < dataGame.answers[i].resource.Count; j++)
            {
                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].file_path))
                {
                    totalFileLoad += 1;
                }

                if (!string.IsNullOrEmpty(dataGame.answers[i].resource[j].voice_path))
                {
                    totalFileLoad += 1;
                }
            }
        }

        // Get Sprites For Selections
        if (dataGame.selections.Count > 0)
        {
            for (int i = 0; i < dataGame.selections.Count; i++)
            {

                for (int j = 0; j < dataGame.selections[i].resource.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dataGame.selections[i].resource[j].image))
                    {
                        totalFileLoad += 1;
                    }

                }
            }
        }
    }


    /// <summary>
    /// Looks up the exercise's Data again and adds its expected file count. It only ever adds, so
    /// totals build up across all exercises in the list until Start resets them. Platform numbers
    /// without a case add nothing.
    /// </summary>
    private void CountingTotalFiles(string exerciseid, int mPlatformId)
    {
        Data dataGame = APIRequest.instance.dicData[exerciseid];

        switch (mPlatformId)
        {
            case 6:
                Cal_TotalFilesPlatform_6(dataGame);
                break;
            case 3:
                Cal_TotalFilesPlatform_3(dataGame);
                break;
            case 1:
                Cal_TotalFilesPlatform_1(dataGame);
                break;
            case 2:
                Cal_TotalFilesPlatform_2(dataGame);
                break;
            case 8:
                Cal_TotalFilesPlatform_8(dataGame);
                break;
            case 4:
                Cal_TotalFilesPlatform_4(dataGame);
                break;
            case 7:
                Cal_TotalFilesPlatform_7(dataGame);
                break;
            case 11:
                Cal_TotalFilesPlatform_11(dataGame);
                break;
            case 13:
                Cal_TotalFilesPlatform_13(dataGame);
                break;
            case 12:
                Cal_TotalFilesPlatform_12(dataGame);
                break;
            case 14:
                Cal_TotalFilesPlatform_14(dataGame);
                break;
            case 15:
                Cal_TotalFilesPlatform_15(dataGame);
                break;
            case 16:
                Cal_TotalFilesPlatform_16(dataGame);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// The WWW request is polled once per frame until it finishes. The bytes are then decoded as
    /// MP3 through NAudio and the callback receives true. A failed request is not decoded: the
    /// callback receives false. Neither is retried.
    /// </summary>
    IEnumerator DownloadAudioClipFromURL(string url, string id, Action<AudioClip, bool> audio)
    {
        // The returned time is not stored, so this call does not affect the download.
        Utils.instance.UnixTimeNow();

        WWW www = new WWW(url);

        // yield return 0 waits one frame, so the request is checked once per frame until it is
        // done.
        while (!www.isDone)
            yield return 0;

        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            audio(null, false);
            yield break;
        }
        AudioClip clip = NAudioPlayer.FromMp3Data(www.bytes);
        // The clip takes the name passed in, either a resource position or a question id, the same
        // value the callbacks store as resourceName.
        clip.name = id;
        audio(clip, true);
        www.Dispose();

    }
    /// <summary>
    /// Used for background images. It calls back only after a success, and always with true. After
    /// a failure it starts a copy of itself with the same URL and callback and then ends, so a
    /// later success still fills the caller's list.
    /// </summary>
    IEnumerator DownloadAssetsFromURL(string url, Action<Sprite, bool> sprite)
    {
        long timeStart = Utils.instance.UnixTimeNow();

        UnityWebRequest uwr = new UnityWebRequest(url);

        // specify how to handle incoming stream
        DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
        // The true argument makes the decoded texture readable from scripts, which keeps a
        // CPU-side copy of the pixels.
        uwr.downloadHandler = texD;

        // wait for the stream start coming in
        yield return uwr.SendWebRequest();



        // if "isNetworkError" or "isHttpError" we can't continue
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError(uwr.error);

            errorTimesDownload += 1;
            uwr.Dispose();
            // The new coroutine receives the same callback, so whichever attempt succeeds reports
            // to the caller once. Nothing limits the number of attempts while this component
            // exists.
            StartCoroutine(DownloadAssetsFromURL(url, sprite));
        }
        else
        {
            long timeDone = Utils.instance.UnixTimeNow();
            long totalTime = timeDone - timeStart;


            Texture2D tex = texD.texture;
            // The sprite covers the whole texture, and Vector2.one / 2 puts its pivot at (0.5,
            // 0.5), the centre.
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);


            sprite(spr, true);



            uwr.Dispose();
        }
    }
    /// <summary>
    /// Same flow as the overload above, but the sprite is named after index, the same value the
    /// callers store as resourceName.
    /// </summary>
    IEnumerator DownloadAssetsFromURL(string url, string index, Action<Sprite, bool> sprite)
    {
        long timeStart = Utils.instance.UnixTimeNow();

        UnityWebRequest uwr = new UnityWebRequest(url);

        // specify how to handle incoming stream
        DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
        uwr.downloadHandler = texD;

        // wait for the stream start coming in
        yield return uwr.SendWebRequest();

        
        // if "isNetworkError" or "isHttpError" we can't continue
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError(uwr.error);

            errorTimesDownload += 1;
            uwr.Dispose();
            // The retry keeps index and the callback, so the eventual sprite gets the same name
            // and goes into the same list.
            StartCoroutine(DownloadAssetsFromURL(url, index,sprite));
        }
        else
        {
            long timeDone = Utils.instance.UnixTimeNow();
            long totalTime = timeDone - timeStart;


            Texture2D tex = texD.texture;
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);

            // The name is set before the callback, so code that receives the sprite sees the final
            // name.
            spr.name = index;

            sprite(spr, true);



            uwr.Dispose();
        }
    }
    /// <summary>
    /// Used only for the platform 11 background. After a failure it waits 5 seconds and starts
    /// again, and it reports only a success, with true.
    /// </summary>
    IEnumerator DownloadBgTexture(string url, Action<bool, Texture2D> action)
    {
        // The using block disposes the request when the block ends, which is also when a failed
        // attempt's own coroutine finishes.
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                www.Dispose();

                yield return new WaitForSeconds(5);
                StartCoroutine(DownloadBgTexture(url, action));
                
            }
            else
            {
                Texture2D tempTex = new Texture2D(1, 1);
                // GetContent returns the texture that the request decoded, and that texture is
                // what the callback receives.
                tempTex = DownloadHandlerTexture.GetContent(www);

                action(true, tempTex);

                www.Dispose();
                tempTex = null;
            }
        }
    }
    /// <summary>
    /// Fills one slot of a sprite array shared by all questions. Each index belongs to exactly one
    /// retry chain, so parallel downloads never write to the same slot.
    /// </summary>
    IEnumerator LoadImage(Sprite[] listSpr, string urlImg, int index)
    {
        long timeStart = Utils.instance.UnixTimeNow();

        using (UnityWebRequest www = new UnityWebRequest(urlImg))
        {
            // specify how to handle incoming stream
            DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
            www.downloadHandler = texD;

            // wait for the stream start coming in
            yield return www.SendWebRequest();

            // Failures restart this coroutine after 5 seconds with the same array slot. Only
            // success fills the slot and raises fileLoaded.
            if (!www.isNetworkError && !www.isHttpError)
            {
                Texture2D tex = texD.texture;
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
                listSpr[index] = spr;
                spr = null;
                tex = null;
                fileLoaded += 1;

                long timeDone = Utils.instance.UnixTimeNow();
                long totalTime = timeDone - timeStart;
            }
            else
            {
                yield return new WaitForSeconds(5);
                StartCoroutine(LoadImage(listSpr, urlImg, index));
            }
        }
    }

    /// <summary>
    /// Writes one speech clip to persistentDataPath/AudioClip/&lt;nameFile&gt;.mp3. For example,
    /// "123_0" goes to .../AudioClip/123_0.mp3. If keyLoadVideo holds nameFile with true, the file
    /// counts as cached: fileLoaded rises and nothing is downloaded.
    /// </summary>
    IEnumerator LoadAudioSpeech(string urlClip, string nameFile)
    {
        string filePath = String.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "AudioClip", nameFile, "mp3");

        // A key stored as false leads to a fresh download, the same as a missing key. The two
        // branches differ only in that cache check.
        if (HomeManager.instance.keyLoadVideo.ContainsKey(nameFile))
        {
            if (HomeManager.instance.keyLoadVideo[nameFile] == true)
            {
                fileLoaded += 1;
                yield break;
            }
            UnityWebRequest www = UnityWebRequest.Get(urlClip);
            // CreateDirectory creates any missing parent folders and does nothing if they already
            // exist, so the first clip can create AudioClip.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            // The file handler receives a 65536-byte buffer, the destination path and nameFile.
            ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], filePath, nameFile, false, true);
            www.downloadHandler = toFile;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                errorTimesDownload += 1;
                // A failed file download waits 5 seconds before it tries again. Images from
                // DownloadAssetsFromURL retry on the next frame with no pause. Both keep retrying
                // with no upper limit; errorTimesDownload only counts the failures.
                yield return new WaitForSeconds(5);
                // After the wait, the handler and the request are released before the retry, so
                // the new attempt starts with fresh objects for the same file.
                toFile.Dispose();
                toFile.Cancel();
                www.Dispose();
                StartCoroutine(LoadAudioSpeech(urlClip, nameFile));
            }
            else
            {
                www.Dispose();
            }
        }
        else
        {
            UnityWebRequest www = UnityWebRequest.Get(urlClip);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], filePath, nameFile, false, true);
            www.downloadHandler = toFile;
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                errorTimesDownload += 1;
                yield return new WaitForSeconds(5);
                toFile.Dispose();
                toFile.Cancel();
                www.Dispose();
                StartCoroutine(LoadAudioSpeech(urlClip, nameFile));
            }
            else
            {
                www.Dispose();
            }
        }
    }

    /// <summary>
    /// The clip is stored at its question index. As in DownloadAudioClipFromURL, a failed request
    /// is neither decoded nor counted, and its slot stays null.
    /// </summary>
    IEnumerator LoadAudioClip(AudioClip[] listClip, string urlClip, int index)
    {
        Utils.instance.UnixTimeNow();
        // The request is checked once per frame until it is done, as in DownloadAudioClipFromURL.
        WWW www = new WWW(urlClip);

        while (!www.isDone)
            yield return 0;

        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }
        // The clip is stored at the question's index, so the array slot matches the question order
        // in GetDataGameSpeechLoai2.
        listClip[index] = NAudioPlayer.FromMp3Data(www.bytes);
        www.Dispose();
        fileLoaded += 1;
    }


    /// <summary>
    /// Writes the given file path to the console with the "VideoLoadDone: " prefix.
    /// </summary>
    public void ShowDebugLoadVideo(string filepath)
    {
        Debug.Log("VideoLoadDone: " + filepath);
    }
    /// <summary>
    /// Downloads an exercise video to disk. Exercises "516" to "519" use the "VideoGame1" location
    /// from GetVideoTrial and a PlayerPrefs flag to tell whether the file is cached. All other
    /// exercises use GetVideoInGame and keyLoadVideo. Either kind of cache hit raises fileLoaded
    /// and skips the download.
    /// </summary>
    IEnumerator LoadVideoPlayer(string exerciseid, bool isVideoInGame)
    {
        Data dataGame = APIRequest.instance.dicData[exerciseid];

        // These are the same four ids GetDataGameVideo checks, so both places must list the same
        // ids.
        if (exerciseid == "516" || exerciseid == "517" || exerciseid == "518" || exerciseid == "519")
        {
            string urlVideoTrial = LocalPathUtils.GetVideoTrial("VideoGame1",exerciseid);
            // GetInt returns the default 0 when "Video" + id has never been set. Only the value 1
            // counts as downloaded.
            if (PlayerPrefs.GetInt("Video" + exerciseid, 0) != 1)
            {


                // An existing file is deleted first, so a partial file from an earlier attempt is
                // neither kept nor added to.
                if (File.Exists(urlVideoTrial))
                {
                    File.Delete(urlVideoTrial);
                }
                // The URL is LocalPathUtils.domain followed by the raw video path, without
                // GetURLString.
                UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + dataGame.video);
                Directory.CreateDirectory(Path.GetDirectoryName(urlVideoTrial));
                ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], urlVideoTrial, exerciseid, false, isVideoInGame);
                www.downloadHandler = toFile;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    errorTimesDownload += 1;
                    yield return new WaitForSeconds(5);
                    toFile.Dispose();
                    toFile.Cancel();
                    www.Dispose();
                    // The retry passes the same arguments, so it writes to the same file and keeps
                    // its isVideoInGame value.
                    StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
                }
            }
            else
            {
                fileLoaded += 1;
            }
        }
       
        else
        {
            // This is the same path the loaders record in the pool, so the stored entry points to
            // the file written here.
            string urlVideo = LocalPathUtils.GetVideoInGame(exerciseid);
            // keyLoadVideo is shared with Update, which clears it after a lost connection, so the
            // next load downloads the video again.
            if (HomeManager.instance.keyLoadVideo.ContainsKey(exerciseid))
            {
                if (HomeManager.instance.keyLoadVideo[exerciseid] == true)
                {
                    fileLoaded += 1;
                    yield break;
                }
                UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + dataGame.video);
                Debug.Log(dataGame.video);
                Directory.CreateDirectory(Path.GetDirectoryName(urlVideo));
                ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], urlVideo, exerciseid, false, isVideoInGame);
                www.downloadHandler = toFile;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    errorTimesDownload += 1;
                    yield return new WaitForSeconds(5);
                    toFile.Dispose();
                    toFile.Cancel();
                    www.Dispose();
                    // After the 5 second wait, the handler and the request are released, and a new
                    // attempt with the same exercise id starts.
                    StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
                }
            }
            else
            {
                UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + dataGame.video);
                Debug.Log(dataGame.video);
                Directory.CreateDirectory(Path.GetDirectoryName(urlVideo));
                ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], urlVideo, exerciseid, false, isVideoInGame);
                www.downloadHandler = toFile;
                yield return www.SendWebRequest();
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.Log(www.error);
                    errorTimesDownload += 1;
                    yield return new WaitForSeconds(5);
                    toFile.Dispose();
                    toFile.Cancel();
                    www.Dispose();
                    StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
                }
            }
        }
    }
    /// <summary>
    /// Downloads one question video for platform 15, with its keyLoadVideo key being the question
    /// id. A key set to true counts as cached and raises fileLoaded without downloading.
    /// </summary>
    IEnumerator LoadVideoGameTT(string questionId, string pUrl, bool isVideoInGame)
    {
        // The file goes where GetDataGameThuyetTrinh records it in the pool: VideoGameTT/<question
        // id>.mp4. That folder is not the one Update deletes after a lost connection.
        string urlVideo = LocalPathUtils.GetVideoInGameTT(questionId);

        if (HomeManager.instance.keyLoadVideo.ContainsKey(questionId))
        {
            if (HomeManager.instance.keyLoadVideo[questionId] == true)
            {
                fileLoaded += 1;
                yield break;
            }

            UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + pUrl);
            // The folder for the question video is created if missing, just before the file
            // handler opens its destination.
            Directory.CreateDirectory(Path.GetDirectoryName(urlVideo));
            ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], urlVideo, questionId, false, isVideoInGame);
            www.downloadHandler = toFile;

            yield return www.SendWebRequest();
            // This branch retries after 5 seconds like LoadVideoPlayer. It does not raise
            // errorTimesDownload, and releases the request once the retry has started.
            if (www.isNetworkError || www.isHttpError)
            {
                yield return new WaitForSeconds(5);
                toFile.Dispose();
                toFile.Cancel();
                StartCoroutine(LoadVideoGameTT(questionId, pUrl, isVideoInGame));
                Debug.Log(www.error);
            }
            // The request is released whether the attempt failed or succeeded; after a failure
            // this happens once the 5 second wait is over and the retry has begun.
            www.Dispose();
        }
        else
        {
            UnityWebRequest www = UnityWebRequest.Get(LocalPathUtils.domain + pUrl);
            Directory.CreateDirectory(Path.GetDirectoryName(urlVideo));
            ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[65536], urlVideo, questionId, false, isVideoInGame);
            www.downloadHandler = toFile;

            yield return www.SendWebRequest();
            // After a failure, this path waits 5 seconds and retries with the same question id and
            // URL, just as the branch above does.
            if (www.isNetworkError || www.isHttpError)
            {
                yield return new WaitForSeconds(5);
                toFile.Dispose();
                toFile.Cancel();
                StartCoroutine(LoadVideoGameTT(questionId, pUrl, isVideoInGame));
                Debug.Log(www.error);
            }
            www.Dispose();
        }
    }
}
