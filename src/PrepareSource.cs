/*
 * Downloads and prepares the media for one exercise before it is played, and tracks how many files
 * have arrived. FillResoucreGame looks up the exercise in APIRequest.instance.dicData and parses
 * its platform number. It calls CountingTotalFiles to add the expected file count to
 * totalFileLoad, then starts the loader for that platform. Each loader fills a container or keyed
 * sprite and audio lists from coroutines running in parallel, and raises fileLoaded whenever one
 * download succeeds. Containers are usually registered before their arrays are full. NextStep
 * later walks listGame, showing one game object at a time, and hands off to HomeManager after the
 * last one.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Every download is started with this component's StartCoroutine, so deactivating its GameObject
/// or destroying it stops all loads still running.
/// </summary>
public class PrepareSource : MonoBehaviour
{
 public Transform Canvas;
 /// <summary>
 /// Assigned in Awake, so if more than one PrepareSource wakes up, the last one assigned wins.
 /// </summary>
 public static PrepareSource instance;
 /// <summary>
 /// NextStep shows these in order, by position, one at a time. An object tagged "Video" hides
 /// buttonPause, and any other tag shows it.
 /// </summary>
 public List<GameObject> listGame = new List<GameObject>();
 public List<GameObject> listVideo = new List<GameObject>();
 /// <summary>
 /// The per-exercise containers below are keyed by exercise id as a string. Each loader calls
 /// Dictionary.Add once, so loading the same id twice into the same dictionary throws
 /// ArgumentException.
 /// </summary>
 public Dictionary<string, GameVietChu> listGameVietChu = new Dictionary<string, GameVietChu>();
 public Dictionary<string, Game2New> listGame2New = new Dictionary<string, Game2New>();
 public Dictionary<string, GameKeoTha> listGameKeoTha = new Dictionary<string, GameKeoTha>();
 public Dictionary<string, GameKeoThaNew> listGameKeoThaNew = new Dictionary<string, GameKeoThaNew>();
 public Dictionary<string, GameSpeech> listGameSpeech = new Dictionary<string, GameSpeech>();
 public Dictionary<string, GameVideo> listGameVideo = new Dictionary<string, GameVideo>();
 public Dictionary<string, GameSpeechLoai2> listGameSpeechLoai2 = new Dictionary<string, GameSpeechLoai2>();

 /// <summary>
 /// SwitchCharacter picks entries from this list by fixed position, so the order set in the
 /// Inspector must match the indices used there.
 /// </summary>
 [Header("List Character")] public List<GameObject> listCharacter = new List<GameObject>();

 /// <summary>
 /// Sum of the files CountingTotalFiles expects for every exercise requested so far. Start does not
 /// reset it, so it keeps growing with each FillResoucreGame call during this component's life.
 /// </summary>
 public int totalFileLoad;
 /// <summary>
 /// Raised by one each time a download or cached video is accepted. The loaders and the download
 /// callbacks increment it from many coroutines, but all of them run on the main thread.
 /// </summary>
 public int fileLoaded;
 public float percent;

 public GameObject Loadding;
 private bool isStartGame = false;

 public List<GameObject> GameType;

 // Game Pause
 public GameObject buttonPause;

 private int countLoadVideo = 0;
 /// <summary>
 /// These four are reset to -1 in Start along with the counters.
 /// </summary>
 public int indexCurrentGameKeoTha = -1;
 public int indexCurrentGameSpeech = -1;
 public int indexCurrentGameVietChu = -1;
 public int indexCureentGameVideo = -1;

 bool isLoadding1Lan;
 public float timerLoad99 = 0;

 /// <summary>
 /// One-element static arrays, shared by all instances and kept across scene loads.
 /// FillResoucreGame overwrites element 0 with the parsed platform and exercise id when
 /// HomeManager.instance.BuildTestGame is set.
 /// </summary>
 public static int[] listPlatformDemo = new int[] { 1};
 public static int[] excerciseIdTestGame = new int[] { 364};

 [Header("Game 1")]
 public Dictionary<string, List<Sprite>> allSprite = new Dictionary<string, List<Sprite>>();
 /// <summary>
 /// Audio lists for platform 1: "step" plus answer id holds answer voices, and "audio" holds
 /// question voices.
 /// </summary>
 public Dictionary<string, List<AudioClip>> allAudioClip = new Dictionary<string, List<AudioClip>>();
 /// <summary>
 /// Holds a single video path under exercise id plus "video", filled only when the exercise has a
 /// video.
 /// </summary>
 public Dictionary<string, List<string>> clip_PLA1 = new Dictionary<string, List<string>>();

 [Header("Game 2")]
 public Dictionary<string, List<Sprite>> allSprite_2 = new Dictionary<string, List<Sprite>>();
 public Dictionary<string, List<AudioClip>> allAudioClip_2 = new Dictionary<string, List<AudioClip>>();
 public Dictionary<string, List<string>> clip_PLA2 = new Dictionary<string, List<string>>();

 [Header("Game 4")]
 public Dictionary<string, List<Sprite>> allSprite_4 = new Dictionary<string, List<Sprite>>();
 public Dictionary<string, List<AudioClip>> allAudioClip_4 = new Dictionary<string, List<AudioClip>>();
 public Dictionary<string, List<string>> clip_PLA4 = new Dictionary<string, List<string>>();

 [Header("Game 12")]
 public Dictionary<string, List<Sprite>> allSprite_12 = new Dictionary<string, List<Sprite>>();
 public Dictionary<string, List<AudioClip>> allAudioClip_12 = new Dictionary<string, List<AudioClip>>();
 public Dictionary<string, List<string>> clip_PLA12 = new Dictionary<string, List<string>>();

 bool checkIsPlayingTweenOwl;
 private bool boolSliderDone;
 private float timer;
 private float timerLoading;
 private bool OwlVotLen;
 public AnimationCurve curveLen;
 public AnimationCurve curveLui;

 private void Awake()
 {
  instance = this;
 }

 private void Start()
 {
  // Counters and current indices are cleared here. totalFileLoad is not cleared.
  percent = 0;
  fileLoaded = 0;
  indexCurrentGameKeoTha = -1;
  indexCurrentGameSpeech = -1;
  indexCurrentGameVietChu = -1;
  indexCureentGameVideo = -1;
  

  // This is the folder LoadAudioSpeech writes to, so speech clips saved in an earlier run are
  // removed and downloaded again. Delete(true) removes the folder's files and subfolders as well.
  DirectoryInfo dirInfo = new DirectoryInfo(Application.persistentDataPath + "/" + "AudioClip");
  if (dirInfo.Exists)
  {
   dirInfo.Delete(true);
  }
 }

 Coroutine cortinFakeLoading;

 private void Update()
 {
 }

 public void ExitGame()
 {
  // LoadScene by name only works if "GamePlay" is in the build settings.
  SceneManager.LoadScene("GamePlay");
 }

 public void InstantGame(int exerciseid)
 {
  // Starts loading right away, with no check on whether the API call succeeded. The exercise must
  // already be in APIRequest.instance.dicData.
  FillResoucreGame(exerciseid);
 }

 public void CallbackApiGetGameInfo(int exerciseid, bool isDone)
 {
  // When isDone is false, only a log line is written: nothing is counted or loaded.
  if (isDone)
  {
   FillResoucreGame(exerciseid);
  }
  else
  {
   Debug.Log("Loi~ API");
  }
 }
 /// <summary>
 /// Position in listGame. It starts at 0 and NextStep increments it before use, so the first call
 /// shows listGame[1].
 /// </summary>
 public int step = 0;
 /// <summary>
 /// Worked case with three games: step 1 shows [1] and hides [0] and [2]; step 2 shows [2]. Step 3
 /// fails the bound test on the first loop pass, clears the cache, starts the upload and returns,
 /// leaving the objects as they were. If listGame is empty the loop never runs, so the upload is
 /// never started.
 /// </summary>
 public void NextStep()
 {
  step++;
  // Runs on every call, including the one that ends the sequence.
  KKSpeech.SpeechRecognizer.StopIfRecording();
  for (int i = 0; i < listGame.Count; i++)
  {
   // The bound test sits inside the loop, but step does not change while the loop runs, so the
   // result is the same on every pass and the end branch always fires at i = 0.
   if (step < listGame.Count)
   {
    if (i == step)
    {
     listGame[i].SetActive(true);
     if (listGame[i].tag == "Video")
     {
      buttonPause.SetActive(false);


     }
     else
     {
      buttonPause.SetActive(true);
     }
    }
    else
    {
     listGame[i].SetActive(false);
    }

   }
   else
   {
    // Caching.ClearCache empties Unity's cache of downloaded asset bundles. It does not touch the
    // VideoGame or AudioClip folders under persistentDataPath.
    Caching.ClearCache();
    StartCoroutine(HomeManager.instance.UpPointToServer());
    return;
   }
  }
 }

 public void ReloadGame(GameObject ObjGame)
 {
  // Destroy takes effect at the end of the frame. Nothing here removes ObjGame from listGame or
  // from the dictionaries.
  Destroy(ObjGame);
 }

 public void FillResoucreGame(int exerciseid)
 {
  // Only an entry that is present but null is skipped here.
  if (APIRequest.instance.dicData[exerciseid.ToString()] != null)
  {
   // Only the text before the first dot is parsed. For example, platform_code "6.2" gives 6. Text
   // that is not an integer makes int.Parse throw FormatException before anything is counted.
   int platformid = int.Parse(APIRequest.instance.dicData[exerciseid.ToString()].platform_code.Split('.')[0]);

   Debug.Log("PLATFORM" + platformid + "exerciseid" + exerciseid);
   if (HomeManager.instance.BuildTestGame)
   {
    listPlatformDemo[0] = platformid;
    excerciseIdTestGame[0] = exerciseid;
   }
   // Set before the switch, so it becomes true even for a platform number that no case handles.
   // For such a number nothing is counted or loaded.
   isStartGame = true;
   // Each case counts first and loads second. The loaders only raise fileLoaded after a yield, so
   // totalFileLoad already includes the exercise when the first file arrives. Platforms 1, 2, 4
   // and 12 go to plain methods that start their own coroutines, and the others go to coroutine
   // loaders.
   switch (platformid)
   {
    case 6:
     CountingTotalFiles(exerciseid.ToString(), 6);
     Debug.Log("FILL TYPE GAME 6");
     StartCoroutine(_getDataGameVietChu(exerciseid.ToString()));
     break;
    case 11:
     CountingTotalFiles(exerciseid.ToString(), 11);
     Debug.Log("FILL TYPE GAME ISpeak Loai 2");

     StartCoroutine(getDataGameSpeechLoai2(exerciseid.ToString()));
     break;
    case 3:
     CountingTotalFiles(exerciseid.ToString(), 3);
     Debug.Log("FILL TYPE GAME 3");
     StartCoroutine(GetDataGameKeoTha(exerciseid.ToString()));

     break; 
    case 1:
     CountingTotalFiles(exerciseid.ToString(), 1);
     Debug.Log("FILL TYPE GAME 1");
     AddKey(exerciseid.ToString());

     break;
    case 2:
     CountingTotalFiles(exerciseid.ToString(), 2);
     Debug.Log("FILL TYPE GAME 2");
     AddKey_2(exerciseid.ToString());

     break;
    case 8:
     CountingTotalFiles(exerciseid.ToString(), 8);
     Debug.Log("FILL TYPE GAME 8");
     StartCoroutine(GetDataGameSpeech(exerciseid.ToString()));

     break;
    case 4:
     CountingTotalFiles(exerciseid.ToString(), 4);
     Debug.Log("FILL TYPE GAME 4");
     AddKey_4(exerciseid.ToString());

     break;
    case 7:
     CountingTotalFiles(exerciseid.ToString(), 7);
     Debug.Log("FILL TYPE GAME VIDEO");
     StartCoroutine(LoadVideoPlayer(exerciseid.ToString(), false));
     break;
    case 10: //keo tha
     CountingTotalFiles(exerciseid.ToString(), 10);
     Debug.Log("FILL TYPE GAME KEO THA NEW");

     StartCoroutine(getDataGameKeoThaNew(exerciseid.ToString()));

     break;
    case 13:
     CountingTotalFiles(exerciseid.ToString(), 13);
     Debug.Log("FILL TYPE GAME KEO THA NEW");

     StartCoroutine(getDataGame2New(exerciseid.ToString()));

     break;
    case 12:
     CountingTotalFiles(exerciseid.ToString(), 12);
     Debug.Log("FILL TYPE GAME 1");
     AddKey_12(exerciseid.ToString());
     break;
   }
  }
 }

 /// <summary>
 /// Builds a Game2New for platform 13. It waits only for the background image; every other image
 /// and clip is started as its own coroutine, and the container is registered at the end without
 /// waiting for them. Slots in its arrays therefore fill in later, and stay null if a clip fails.
 /// </summary>
 private IEnumerator getDataGame2New(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];
  Game2New game2New = new Game2New();
  // With no image, a background video is used instead. The download starts without being waited
  // for, and pathVideo is set at once.
  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));

   // For exercise 364 this is persistentDataPath/VideoGame/364.mp4. That matches where
   // LoadVideoPlayer writes, except for ids 516 to 519, which LoadVideoPlayer stores under
   // VideoGame1.
   game2New.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame",
    exerciseid.ToString(),
    "mp4");
  }
  else
  {
   // timeStart is only used for the timing log.
   var timeStart = Utils.instance.UnixTimeNow();
   using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(LocalPathUtils.domain + answerGetGame.image))
   {
    yield return www.SendWebRequest();

    // As in the other loaders, a failed background request leaves BG null and is not counted.
    if (!www.isNetworkError && !www.isHttpError)
    {
     Texture2D tempTex = new Texture2D(1, 1);
     // GetContent returns its own texture, so the 1x1 texture created on the line before is not
     // the one stored in BG.
     tempTex = DownloadHandlerTexture.GetContent(www);

     game2New.BG = tempTex;
     var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
     Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);
     ///////////////
     tempTex = null;
     fileLoaded += 1;
    }
   }
  }

  ///////////////// CÂU HỎI
  game2New.voiceQues = new AudioClip[answerGetGame.questions.Count];
  for (int i = 0; i < answerGetGame.questions.Count; i++)
  {
   StartCoroutine(LoadAudioClip(game2New.voiceQues, LocalPathUtils.domain + answerGetGame.questions[i].voice, i));
  }

  //////// ITEM LOAD IMAGE VÀ AUDIO
  for (int indexAns = 0; indexAns < answerGetGame.answers.Count; indexAns++)
  {
   // Per answer, one sprite slot and one clip slot per resource, both filled by resource position.
   // An empty voice_path leaves the clip slot null.
   Sprite[] itemGameKeoTha = new Sprite[answerGetGame.answers[indexAns].resource.Count];
   AudioClip[] audioItemGameKeoTha = new AudioClip[answerGetGame.answers[indexAns].resource.Count];
   List<Vector3> localPosItem = new List<Vector3>();
   List<string> valueItem = new List<string>();
   List<string> textItem = new List<string>();
   List<int> mapItem = new List<int>();

   for (int indexRes = 0; indexRes < answerGetGame.answers[indexAns].resource.Count; indexRes++)
   {
    StartCoroutine(LoadImage(itemGameKeoTha, LocalPathUtils.domain + answerGetGame.answers[indexAns].resource[indexRes].file_path, indexRes));

    if (!string.IsNullOrEmpty(answerGetGame.answers[indexAns].resource[indexRes].voice_path))
    {
     StartCoroutine(LoadAudioClip(audioItemGameKeoTha, LocalPathUtils.domain + answerGetGame.answers[indexAns].resource[indexRes].voice_path, indexRes));
    }
    else
    {
     audioItemGameKeoTha[indexRes] = null;
    }

    // A single space is stored for empty text, so textItem stays aligned with the resource
    // positions.
    if (!string.IsNullOrEmpty(answerGetGame.answers[indexAns].resource[indexRes].text))
    {
     textItem.Add(answerGetGame.answers[indexAns].resource[indexRes].text);
    }
    else
    {
     textItem.Add(" ");
    }
    // Only the first localPos entry is used. An empty localPos list throws
    // ArgumentOutOfRangeException here.
    localPosItem.Add(answerGetGame.answers[indexAns].resource[indexRes].localPos[0]);
    // value is a bool (AddKey_4 tests it directly), so it is stored as the text "True" or "False".
    valueItem.Add(answerGetGame.answers[indexAns].resource[indexRes].value.ToString());
    mapItem.Add(answerGetGame.answers[indexAns].resource[indexRes].map_action);
   }

   // Each of these lists gains one entry per answer, so item[a], voiceItem[a], localPosItem[a],
   // valueItem[a], textItem[a] and mapItem[a] all describe answer a.
   game2New.item.Add(itemGameKeoTha);
   game2New.voiceItem.Add(audioItemGameKeoTha);
   game2New.localPosItem.Add(localPosItem);
   game2New.valueItem.Add(valueItem);
   game2New.textItem.Add(textItem);
   game2New.mapItem.Add(mapItem);
  }

  //CHARACTER
  for (int i = 0; i < answerGetGame.characters.Count; i++)
  {
   // The per-character lists follow the characters' order. Each inner list holds one entry per
   // resource of that character.
   game2New.idCharacter.Add(answerGetGame.characters[i].id);
   game2New.nameCharacter.Add(answerGetGame.characters[i].code);
   game2New.localPosCharacter.Add(answerGetGame.characters[i].localPos[0]);
   List<string> nameStatus = new List<string>();
   List<string> nameAction = new List<string>();
   List<float> scale = new List<float>();
   List<Vector3> targetPos = new List<Vector3>();
   List<int> mapCharacter = new List<int>();
   List<float> anpha = new List<float>();
   for (int j = 0; j < answerGetGame.characters[i].resource.Count; j++)
   {
    nameStatus.Add(answerGetGame.characters[i].resource[j].status);
    nameAction.Add(answerGetGame.characters[i].resource[j].action);
    scale.Add(answerGetGame.characters[i].resource[j].scale);
    mapCharacter.Add(answerGetGame.characters[i].resource[j].map_action);
    // The cast comes before the division, so an alpha of 80 becomes 0.8f instead of being
    // truncated to 0.
    anpha.Add((float)answerGetGame.characters[i].resource[j].alpha / 100);
    if (answerGetGame.characters[i].resource[j].targetPos != null &&
        answerGetGame.characters[i].resource[j].targetPos.Count > 0)
    {
     targetPos.Add(answerGetGame.characters[i].resource[j].targetPos[0]);
    }
    else
    {
     // A resource without targetPos gets (9999, 9999, 9999), so targetPos keeps exactly one entry
     // per resource.
     targetPos.Add(new Vector3(9999, 9999, 9999));
    }
   }
   game2New.nameStatus.Add(nameStatus);
   game2New.nameAction.Add(nameAction);
   game2New.scale.Add(scale);
   game2New.targetPos.Add(targetPos);
   game2New.mapCharacter.Add(mapCharacter);
   game2New.anpha.Add(anpha);
  }
  //SLECT
  for (int i = 0; i < answerGetGame.selections.Count; i++)
  {
   game2New.idSelection.Add(answerGetGame.selections[i].id);
   // Each selection gets its own sprite array, filled by resource position, plus the matching
   // positions in localPosSelection.
   Sprite[] itemGameKeoTha = new Sprite[answerGetGame.selections[i].resource.Count];
   List<Vector3> localPosItem = new List<Vector3>();
   for (int indexRes = 0; indexRes < answerGetGame.selections[i].resource.Count; indexRes++)
   {
    StartCoroutine(LoadImage(itemGameKeoTha, LocalPathUtils.domain + answerGetGame.selections[i].resource[indexRes].image, indexRes));
    localPosItem.Add(answerGetGame.selections[i].resource[indexRes].localPos);
   }
   game2New.imageSelection.Add(itemGameKeoTha);
   game2New.localPosSelection.Add(localPosItem);
  }
  // listIndex always ends with three entries, in this order: answers[0].index,
  // characters[0].index, selections[0].index. An entry is 0 when its list is empty or the index is
  // null. For example, an answer index of 2, no characters and a null selection index give [2, 0,
  // 0].
  if (answerGetGame.answers.Count > 0)
  {
   if (answerGetGame.answers[0].index != null)
   {
    // The value goes through ToString and int.Parse, so anything whose text is an integer works.
    // Only the first element of each list is read.
    game2New.listIndex.Add(int.Parse(answerGetGame.answers[0].index.ToString()));
   }
   else
   {
    game2New.listIndex.Add(0);
   }
  }
  else
  {
   game2New.listIndex.Add(0);
  }
  if (answerGetGame.characters.Count > 0)
  {
   if (answerGetGame.characters[0].index != null)
   {
    game2New.listIndex.Add(int.Parse(answerGetGame.characters[0].index.ToString()));
   }
   else
   {
    game2New.listIndex.Add(0);
   }
  }
  else
  {
   game2New.listIndex.Add(0);
  }
  if (answerGetGame.selections.Count > 0)
  {
   if (answerGetGame.selections[0].index != null)
   {
    game2New.listIndex.Add(int.Parse(answerGetGame.selections[0].index.ToString()));
   }
   else
   {
    game2New.listIndex.Add(0);
   }
  }
  else
  {
   game2New.listIndex.Add(0);
  }
  // Registered while the images and clips started above may still be loading.
  listGame2New.Add(exerciseid, game2New);
 }

 /// <summary>
 /// Builds a GameKeoTha for platform 3. Unlike getDataGame2New, it flattens every answer's
 /// resources into one array instead of keeping one array per answer.
 /// </summary>
 private IEnumerator GetDataGameKeoTha(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  GameKeoTha gameKeoTha = new GameKeoTha();

  Debug.Log(answerGetGame);

  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));
   gameKeoTha.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid.ToString(),
    "mp4");
  }
  else
  {
   var timeStart = Utils.instance.UnixTimeNow();
   using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(LocalPathUtils.domain + answerGetGame.image))
   {
    yield return www.SendWebRequest();

    // On failure the error is logged, BGGameKeoTha stays null and nothing is counted.
    if (www.isNetworkError || www.isHttpError)
    {
     Debug.Log(www.error);
    }
    else
    {
     Texture2D tempTex = new Texture2D(1, 1);
     tempTex = DownloadHandlerTexture.GetContent(www);

     gameKeoTha.BGGameKeoTha = tempTex;
     fileLoaded += 1;
     var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
     Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);
     tempTex = null;

    }
   }

  }
  ///////////////// ITEM
  int totalResource = 0;

  // The first pass only counts resources, so that the flat arrays can be sized before any download
  // is started into them.
  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   for (int k = 0; k < answerGetGame.answers[index].resource.Count; k++)
   {
    totalResource += 1;
   }
  }
  gameKeoTha.spriteGameKeoTha = new Sprite[totalResource];
  gameKeoTha.audioAnswerGameKeoTha = new AudioClip[totalResource];
  gameKeoTha.spriteVungChon = new Sprite[answerGetGame.questions.Count];
  gameKeoTha.audioQuesGameKeoTha = new AudioClip[answerGetGame.questions.Count];

  totalResource = 0;
  // The second pass repeats the count and uses it minus one as the flat position. For example,
  // answers with 2 and 3 resources give 5 slots, and the second answer's first resource lands in
  // slot 2.
  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   for (int k = 0; k < answerGetGame.answers[index].resource.Count; k++)
   {
    totalResource += 1;
    StartCoroutine(LoadImage(gameKeoTha.spriteGameKeoTha, LocalPathUtils.domain + answerGetGame.answers[index].resource[k].file_path, totalResource - 1));
    if (answerGetGame.answers[index].resource[k].voice_path != "")
    {
     StartCoroutine(LoadAudioClip(gameKeoTha.audioAnswerGameKeoTha, LocalPathUtils.domain + answerGetGame.answers[index].resource[k].voice_path, totalResource - 1));
    }
    else
    {
     gameKeoTha.audioAnswerGameKeoTha[k] = null;
    }
    Debug.Log(answerGetGame.answers[index].resource[k].file_path);
    // Copies the first localPos entry, so an empty localPos list throws here.
    Vector3 appQuaSoImage = new Vector3(answerGetGame.answers[index].resource[k].localPos[0].x,
     answerGetGame.answers[index].resource[k].localPos[0].y, answerGetGame.answers[index].resource[k].localPos[0].z);
    gameKeoTha.localPosGameKeoTha.Add(appQuaSoImage);
    gameKeoTha.valueGameKeoTha.Add(answerGetGame.answers[index].resource[k].value);
    // content only gains an entry when the text is non-empty, so it can be shorter than
    // localPosGameKeoTha and its positions need not line up with them.
    if (!string.IsNullOrEmpty(answerGetGame.answers[index].resource[k].text))
    {
     gameKeoTha.content.Add(answerGetGame.answers[index].resource[k].text);
    }
   }
  }

  //////////////// VUNG CHON diem keo tha
  for (int index = 0; index < answerGetGame.questions.Count; index++)
  {
   // Question i supplies the drop zone at slot i of localPosVungChon, spriteVungChon and
   // audioQuesGameKeoTha.
   gameKeoTha.localPosVungChon.Add(answerGetGame.questions[index].localPos);

   StartCoroutine(LoadImage(gameKeoTha.spriteVungChon, LocalPathUtils.domain + answerGetGame.questions[index].image, index));

   StartCoroutine(LoadAudioClip(gameKeoTha.audioQuesGameKeoTha, LocalPathUtils.domain + answerGetGame.questions[index].voice, index));
  }

  //CHARACTER
  for (int i = 0; i < answerGetGame.characters.Count; i++)
  {
   gameKeoTha.idCharacter.Add(answerGetGame.characters[i].id);
   gameKeoTha.nameCharacter.Add(answerGetGame.characters[i].code);
   gameKeoTha.localPosCharacter.Add(answerGetGame.characters[i].localPos[0]);
   List<string> nameStatus = new List<string>();
   List<string> nameAction = new List<string>();
   List<float> scale = new List<float>();
   List<Vector3> targetPos = new List<Vector3>();
   List<float> anpha = new List<float>();
   for (int j = 0; j < answerGetGame.characters[i].resource.Count; j++)
   {
    nameStatus.Add(answerGetGame.characters[i].resource[j].status);
    nameAction.Add(answerGetGame.characters[i].resource[j].action);
    scale.Add(answerGetGame.characters[i].resource[j].scale);
    // Alpha is scaled by 100 as in getDataGame2New. This loader keeps no map_action per character
    // resource.
    anpha.Add((float)answerGetGame.characters[i].resource[j].alpha / 100);
    if (answerGetGame.characters[i].resource[j].targetPos != null &&
        answerGetGame.characters[i].resource[j].targetPos.Count > 0)
    {
     targetPos.Add(answerGetGame.characters[i].resource[j].targetPos[0]);
    }
    else
    {
     targetPos.Add(new Vector3(9999, 9999, 9999));
    }

   }
   gameKeoTha.nameStatus.Add(nameStatus);
   gameKeoTha.nameAction.Add(nameAction);
   gameKeoTha.scale.Add(scale);
   gameKeoTha.targetPos.Add(targetPos);
   gameKeoTha.anpha.Add(anpha);
  }

  //SLECT
  for (int i = 0; i < answerGetGame.selections.Count; i++)
  {
   gameKeoTha.idSelection.Add(answerGetGame.selections[i].id);
   Sprite[] itemGameKeoTha = new Sprite[answerGetGame.selections[i].resource.Count];
   List<Vector3> localPosItem = new List<Vector3>();
   for (int indexRes = 0; indexRes < answerGetGame.selections[i].resource.Count; indexRes++)
   {

    StartCoroutine(LoadImage(itemGameKeoTha, LocalPathUtils.domain + answerGetGame.selections[i].resource[indexRes].image, indexRes));
    localPosItem.Add(answerGetGame.selections[i].resource[indexRes].localPos);
   }
   gameKeoTha.imageSelection.Add(itemGameKeoTha);
   gameKeoTha.localPosSelection.Add(localPosItem);
  }
  // Same three-entry listIndex rule as getDataGame2New.
  if (answerGetGame.answers.Count > 0)
  {
   if (answerGetGame.answers[0].index != null)
   {
    gameKeoTha.listIndex.Add(int.Parse(answerGetGame.answers[0].index.ToString()));
   }
   else
   {
    gameKeoTha.listIndex.Add(0);
   }
  }
  else
  {
   gameKeoTha.listIndex.Add(0);
  }
  if (answerGetGame.characters.Count > 0)
  {
   if (answerGetGame.characters[0].index != null)
   {
    gameKeoTha.listIndex.Add(int.Parse(answerGetGame.characters[0].index.ToString()));
   }
   else
   {
    gameKeoTha.listIndex.Add(0);
   }
  }
  else
  {
   gameKeoTha.listIndex.Add(0);
  }
  if (answerGetGame.selections.Count > 0)
  {
   if (answerGetGame.selections[0].index != null)
   {
    gameKeoTha.listIndex.Add(int.Parse(answerGetGame.selections[0].index.ToString()));
   }
   else
   {
    gameKeoTha.listIndex.Add(0);
   }
  }
  else
  {
   gameKeoTha.listIndex.Add(0);
  }

  listGameKeoTha.Add(exerciseid, gameKeoTha);
 }

 /// <summary>
 /// Builds a GameKeoThaNew for platform 10. Unlike the other loaders, it downloads a background
 /// video itself with WWW and waits for it, instead of going through LoadVideoPlayer.
 /// </summary>
 private IEnumerator getDataGameKeoThaNew(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  GameKeoThaNew gameKeoThaNew = new GameKeoThaNew();

  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   // Because LoadVideoPlayer is not used, ids 516 to 519 still go to the VideoGame folder, and
   // HomeManager.instance.keyLoadVideo is not checked, so the video is downloaded each time.
   gameKeoThaNew.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid.ToString(),
    "mp4");
   WWW www = new WWW(LocalPathUtils.domain + answerGetGame.video);
   yield return www;
   // A failed download is neither written nor counted.
   if (string.IsNullOrEmpty(www.error))
   {
    // The folder is created first because File.WriteAllBytes does not create missing folders.
    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(gameKeoThaNew.pathVideo));
    // The whole file is held in memory and then written in one go, and the file is counted after
    // writing.
    System.IO.File.WriteAllBytes(gameKeoThaNew.pathVideo, www.bytes);
    fileLoaded += 1;
   }
   Debug.Log("PATH VIDEO GAME NEN GAME KEO THA: " + gameKeoThaNew.pathVideo);

  }
  else
  {
   var timeStart = Utils.instance.UnixTimeNow();
   WWW www = new WWW(LocalPathUtils.domain + answerGetGame.image);
   using (www)
   {
    yield return www;
    Texture2D tempTex = new Texture2D(1, 1);
    // LoadImageIntoTexture resizes tempTex to the downloaded image, so the 1x1 starting size does
    // not matter.
    www.LoadImageIntoTexture(tempTex);

    gameKeoThaNew.BG = tempTex;
    var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
    Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);
    ///////////////
    tempTex = null;
    fileLoaded += 1;
   }
  }


  ///////////////// QUESTIONS
  gameKeoThaNew.voiceQues = new AudioClip[answerGetGame.questions.Count];
  gameKeoThaNew.spriteQues = new Sprite[answerGetGame.questions.Count];
  gameKeoThaNew.localPosQues = new Vector3[answerGetGame.questions.Count];
  for (int i = 0; i < answerGetGame.questions.Count; i++)
  {
   StartCoroutine(LoadAudioClip(gameKeoThaNew.voiceQues, LocalPathUtils.domain + answerGetGame.questions[i].voice, i));
   StartCoroutine(LoadImage(gameKeoThaNew.spriteQues, LocalPathUtils.domain + answerGetGame.questions[i].image, i));
   gameKeoThaNew.localPosQues[i] = answerGetGame.questions[i].localPos;
  }

  //////// ITEM
  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   // Per answer, one array each for positions, texts and sprites, all indexed by resource
   // position.
   Vector3[] itemLocalPoss = new Vector3[answerGetGame.answers[index].resource.Count];
   string[] itemTexts = new string[answerGetGame.answers[index].resource.Count];
   Sprite[] itemSprites = new Sprite[answerGetGame.answers[index].resource.Count];
   for (int k = 0; k < answerGetGame.answers[index].resource.Count; k++)
   {
    // Only the first localPos entry is used, so an empty list throws here.
    itemLocalPoss[k] = answerGetGame.answers[index].resource[k].localPos[0];
    if (!string.IsNullOrEmpty(answerGetGame.answers[index].resource[k].text))
    {
     itemTexts[k] = answerGetGame.answers[index].resource[k].text;
    }
    else
    {
     // A single space is stored for empty text, as in getDataGame2New.
     itemTexts[k] = " ";
    }
    StartCoroutine(LoadImage(itemSprites, LocalPathUtils.domain + answerGetGame.answers[index].resource[k].file_path, k));
   }
   gameKeoThaNew.localPosItem.Add(itemLocalPoss);
   gameKeoThaNew.textItem.Add(itemTexts);
   gameKeoThaNew.spriteItem.Add(itemSprites);
  }
  // Registered before the question and item downloads started above have finished.
  listGameKeoThaNew.Add(exerciseid, gameKeoThaNew);
 }

 /// <summary>
 /// Builds a GameSpeech for platform 8. Question audio is written to files by LoadAudioSpeech
 /// instead of into an array, and each answer contributes only its first resource.
 /// </summary>
 private IEnumerator GetDataGameSpeech(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  GameSpeech gameSpeech = new GameSpeech();

  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));
   gameSpeech.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid.ToString(),
    "mp4");
  }
  else
  {
   var timeStart = Utils.instance.UnixTimeNow();
   using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(LocalPathUtils.domain + answerGetGame.image))
   {
    yield return www.SendWebRequest();

    if (www.isNetworkError || www.isHttpError)
    {
     Debug.Log(www.error);
    }
    else
    {
     Texture2D tempTex = new Texture2D(1, 1);
     tempTex = DownloadHandlerTexture.GetContent(www);
     gameSpeech.BgGameSpeech = tempTex;
     var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
     Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);
     ///////////////
     tempTex = null;
     fileLoaded += 1;
    }
   }
  }


  // One sprite slot per answer, filled from that answer's first resource.
  gameSpeech.itemGameSpeech = new Sprite[answerGetGame.answers.Count];
  gameSpeech.audioQuesGameSpeech = new AudioClip[answerGetGame.questions.Count];

  for (int i = 0; i < answerGetGame.questions.Count; i++)
  {
   // Question audio is saved to AudioClip/<exercise id>_<question index>.mp3. For example, exercise
   // 364, question 2 gives "364_2.mp3". audioQuesGameSpeech itself is left empty.
   StartCoroutine(LoadAudioSpeech(LocalPathUtils.domain + answerGetGame.questions[i].voice,
    exerciseid.ToString() + "_" + i.ToString()));
  }
  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   gameSpeech.idCauHoi.Add(answerGetGame.answers[index].id.Value);
   // resource[0] and localPos[0] are read directly, so an answer with no resources or no position
   // throws here.
   gameSpeech.localPosItem.Add(answerGetGame.answers[index].resource[0].localPos[0]);

   StartCoroutine(LoadImage(gameSpeech.itemGameSpeech, LocalPathUtils.domain + answerGetGame.answers[index].resource[0].file_path, index));

   gameSpeech.listStringDapAnGameSpeech.Add(answerGetGame.answers[index].resource[0].text);
   // timeout goes through ToString and int.Parse. It defaults to 4 when null, and for example a
   // timeout of 6 is stored as 6.
   if (answerGetGame.answers[index].resource[0].timeout != null)
   {
    gameSpeech.listTimeOut.Add(int.Parse(answerGetGame.answers[index].resource[0].timeout.ToString()));
   }
   else
   {
    gameSpeech.listTimeOut.Add(4);
   }
  }

  //CHARACTER 
  for (int i = 0; i < answerGetGame.characters.Count; i++)
  {
   // Characters are read as in the other loaders, but without alpha or map_action.
   gameSpeech.idCharacter.Add(answerGetGame.characters[i].id);
   gameSpeech.nameCharacter.Add(answerGetGame.characters[i].code);
   gameSpeech.localPosCharacter.Add(answerGetGame.characters[i].localPos[0]);
   List<string> nameStatus = new List<string>();
   List<string> nameAction = new List<string>();
   List<float> scale = new List<float>();
   List<Vector3> targetPos = new List<Vector3>();
   for (int j = 0; j < answerGetGame.characters[i].resource.Count; j++)
   {
    nameStatus.Add(answerGetGame.characters[i].resource[j].status);
    nameAction.Add(answerGetGame.characters[i].resource[j].action);
    scale.Add(answerGetGame.characters[i].resource[j].scale);
    if (answerGetGame.characters[i].resource[j].targetPos != null && answerGetGame.characters[i].resource[j].targetPos.Count > 0)
    {
     targetPos.Add(answerGetGame.characters[i].resource[j].targetPos[0]);
    }
    else
    {
     targetPos.Add(new Vector3(9999, 9999, 9999));
    }

   }
   gameSpeech.nameStatus.Add(nameStatus);
   gameSpeech.nameAction.Add(nameAction);
   gameSpeech.scale.Add(scale);
   gameSpeech.targetPos.Add(targetPos);
  }

  // exerciseid is already a string, so ToString leaves the key unchanged.
  listGameSpeech.Add(exerciseid.ToString(), gameSpeech);
 }

 /// <summary>
 /// Builds a GameSpeechLoai2 for platform 11. Unlike GetDataGameSpeech, images come from questions,
 /// not answers, and every resource text of an answer is kept.
 /// </summary>
 private IEnumerator getDataGameSpeechLoai2(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  GameSpeechLoai2 gameSpeechLoai2 = new GameSpeechLoai2();

  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));
   gameSpeechLoai2.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid.ToString(),
    "mp4");
  }
  else
  {
   var timeStart = Utils.instance.UnixTimeNow();
   using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(LocalPathUtils.domain + answerGetGame.image))
   {
    yield return www.SendWebRequest();

    if (www.isNetworkError || www.isHttpError)
    {
     Debug.Log(www.error);
    }
    else
    {
     Texture2D tempTex = new Texture2D(1, 1);
     tempTex = DownloadHandlerTexture.GetContent(www);

     gameSpeechLoai2.BgGameSpeech = tempTex;
     var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;

     Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);

     ///////////////
     tempTex = null;
     fileLoaded += 1;
    }
   }
  }

  Debug.Log("count cau hoi: " + answerGetGame.questions.Count);
  // One sprite per question, filled by LoadImage at the question's position.
  gameSpeechLoai2.itemGameSpeech =
   new Sprite[answerGetGame.questions.Count];

  gameSpeechLoai2.audioQuesGameSpeech =
   new AudioClip[answerGetGame.questions.Count];

  // Each question both saves its voice to AudioClip/<id>_<i>.mp3 and loads its image into slot i.
  for (int i = 0; i < answerGetGame.questions.Count; i++)
  {
   StartCoroutine(LoadAudioSpeech(LocalPathUtils.domain + answerGetGame.questions[i].voice,
    exerciseid.ToString() + "_" + i.ToString()));
   StartCoroutine(LoadImage(gameSpeechLoai2.itemGameSpeech, LocalPathUtils.domain + answerGetGame.questions[i].image, i));
  }

  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   gameSpeechLoai2.idCauHoi.Add(answerGetGame.answers[index].id.Value);
   // Collects the text of every resource of this answer in resource order, so
   // listStringDapAnGameSpeech[a] holds all the texts of answer a.
   List<string> strEachData = new List<string>();
   for (int j = 0; j < answerGetGame.answers[index].resource.Count; j++)
   {
    strEachData.Add(answerGetGame.answers[index].resource[j].text);
   }
   gameSpeechLoai2.listStringDapAnGameSpeech.Add(strEachData);
   // The timeout is read only from the first resource. It defaults to 4 as in GetDataGameSpeech,
   // and an answer with no resources throws here.
   if (answerGetGame.answers[index].resource[0].timeout != null)
   {
    gameSpeechLoai2.listTimeOut.Add(int.Parse(answerGetGame.answers[index].resource[0].timeout.ToString()));
   }
   else
   {
    gameSpeechLoai2.listTimeOut.Add(4);
   }
  }
  ///////////////////////////////
  listGameSpeechLoai2.Add(exerciseid.ToString(), gameSpeechLoai2);
 }

 /// <summary>
 /// Platform 1 loader. It is not a coroutine itself: it starts one download coroutine per asset and
 /// returns at once. Every list except the background is registered in the dictionaries empty, and
 /// callbacks append to it as downloads finish. Entries therefore appear in completion order, not
 /// resource order, and sprite names hold their resource position as text.
 /// </summary>
 void AddKey(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  if (!string.IsNullOrEmpty(answerGetGame.image))
  {
   // The background list is created and added only inside the callback, so the "bg" key does not
   // exist until that download succeeds.
   StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(answerGetGame.image), (res, res_2) =>
   {
    List<Sprite> listBackground = new List<Sprite>();
    listBackground.Add(res);

    allSprite.Add(exerciseid + "bg", listBackground);
    fileLoaded++;
    
   }));
  }



  if (!string.IsNullOrEmpty(answerGetGame.video))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));
   // The path comes from LocalPathUtils.GetVideoInGame, while LoadVideoPlayer, started just above,
   // does the actual download.
   string video = LocalPathUtils.GetVideoInGame(exerciseid);

   List<string> listVideo = new List<string>();
   listVideo.Add(video);

   clip_PLA1.Add(exerciseid + "video", listVideo);
  }

  var answers = answerGetGame.answers;
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<Sprite> listSprite = new List<Sprite>();
   // For exercise 364 and answer id 7 the key is "364step7". Two answers with the same id would
   // make Add throw.
   allSprite.Add(exerciseid + "step" + ans.id, listSprite);
   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].file_path))
    {
     int index = i;
     // The resource position is passed as a string and becomes the sprite's name, so it survives
     // the out-of-order appends.
     StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].file_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listSprite.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }

  var selections = answerGetGame.selections;

  if (selections.Count > 0)
  {
   foreach (var sele in selections)
   {
    var resources = sele.resource;
    List<Sprite> listSprite = new List<Sprite>();
    // Selection sprites are keyed like answers, with "select" in place of "step".
    allSprite.Add(exerciseid + "select" + sele.id, listSprite);
    for (int i = 0; i < resources.Count; i++)
    {
     if (!string.IsNullOrEmpty(resources[i].image))
     {
      int index = i;
      StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].image), index.ToString(), (res, res_2) =>
      {
       if (res_2)
       {
        listSprite.Add(res);
        fileLoaded++;
       }
      }));
     }
    }
   }
  }




  //////////////////
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<AudioClip> listAudioTemp = new List<AudioClip>();
   allAudioClip.Add(exerciseid + "step" + ans.id, listAudioTemp);

   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].voice_path))
    {
     int index = i;
     StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resources[i].voice_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listAudioTemp.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }
  var questions = answerGetGame.questions;

  // Question voices share one list under "audio", and each clip is named with its question id, not
  // its position.
  List<AudioClip> listAudio = new List<AudioClip>();
  allAudioClip.Add(exerciseid + "audio", listAudio);

  for (int i = 0; i < questions.Count; i++)
  {
   if (!string.IsNullOrEmpty(questions[i].voice))
   {
    // The flag is false when the download failed, and the clip is then not counted.
    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id.ToString(), (res, res_2) =>
    {
     if (res_2)
     {
      listAudio.Add(res);
      fileLoaded++;
     }
    }));
   }
  }

 }

 /// <summary>
 /// Same scheme as AddKey, writing into allSprite_2, allAudioClip_2 and clip_PLA2 for platform 2.
 /// </summary>
 void AddKey_2(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  if (!string.IsNullOrEmpty(answerGetGame.image))
  {
   // As in AddKey, the "bg" key is added only when the background download succeeds.
   StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(answerGetGame.image), (res, res_2) =>
   {
    List<Sprite> listBackground = new List<Sprite>();
    listBackground.Add(res);
    allSprite_2.Add(exerciseid + "bg", listBackground);
    fileLoaded++;

   }));
  }

  if (!string.IsNullOrEmpty(answerGetGame.video))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));

   string video = LocalPathUtils.GetVideoInGame(exerciseid);

   List<string> listVideo = new List<string>();
   listVideo.Add(video);

   clip_PLA2.Add(exerciseid + "video", listVideo);
  }
  var answers = answerGetGame.answers;
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<Sprite> listSprite = new List<Sprite>();
   // Keys follow the same exercise id + "step" + answer id pattern as AddKey.
   allSprite_2.Add(exerciseid + "step" + ans.id, listSprite);
   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].file_path))
    {
     int index = i;
     StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].file_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listSprite.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }

  var selections = answerGetGame.selections;
  if (selections.Count > 0)
  {
   foreach (var sele in selections)
   {
    var resources = sele.resource;
    List<Sprite> listSprite = new List<Sprite>();
    allSprite_2.Add(exerciseid + "select" + sele.id, listSprite);
    for (int i = 0; i < resources.Count; i++)
    {
     if (!string.IsNullOrEmpty(resources[i].image))
     {
      int index = i;
      StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].image), index.ToString(), (res, res_2) =>
      {
       if (res_2)
       {
        listSprite.Add(res);
        fileLoaded++;
       }
      }));
     }
    }
   }
  }

  //////////////////
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<AudioClip> listAudioTemp = new List<AudioClip>();
   allAudioClip_2.Add(exerciseid + "step" + ans.id, listAudioTemp);

   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].voice_path))
    {
     int index = i;
     StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resources[i].voice_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listAudioTemp.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }
  var questions = answerGetGame.questions;

  List<AudioClip> listAudio = new List<AudioClip>();
  // Question voices go into one "audio" list, named by question id.
  allAudioClip_2.Add(exerciseid + "audio", listAudio);

  for (int i = 0; i < questions.Count; i++)
  {
   if (!string.IsNullOrEmpty(questions[i].voice))
   {
    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id.ToString(), (res, res_2) =>
    {
     if (res_2)
     {
      listAudio.Add(res);

      fileLoaded++;
     }
    }));
   }
  }
 }

 /// <summary>
 /// Platform 4 loader. Besides the AddKey scheme, it stores question images under "question", and
 /// splits each answer's resources by value: true ones go to the "step" key and false ones to
 /// "touch".
 /// </summary>
 void AddKey_4(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  if (!string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(answerGetGame.image), (res, res_2) =>
   {
    List<Sprite> listBackground = new List<Sprite>();
    listBackground.Add(res);
    allSprite_4.Add(exerciseid + "bg", listBackground);
    fileLoaded++;

   }));
  }

  if (!string.IsNullOrEmpty(answerGetGame.video))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));

   string video = LocalPathUtils.GetVideoInGame(exerciseid);

   List<string> listVideo = new List<string>();
   listVideo.Add(video);

   clip_PLA4.Add(exerciseid + "video", listVideo);
  }

  var questions = answerGetGame.questions;

  List<Sprite> listQues = new List<Sprite>();
  // Question images are named by question id and appended in completion order.
  allSprite_4.Add(exerciseid + "question", listQues);

  for (int i = 0; i < questions.Count; i++)
  {
   if (!string.IsNullOrEmpty(questions[i].image))
   {
    StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(questions[i].image), questions[i].id.ToString(), (res, res_2) =>
    {
     if (res_2)
     {
      listQues.Add(res);
      fileLoaded++;
     }
    }));
   }
  }

  var answers = answerGetGame.answers;
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   // Resources are split by value into listAnswerRight (true) and listTouch (false). Each resource
   // ends up in exactly one of the two.
   List<Node> listAnswerRight = new List<Node>();
   List<Node> listTouch = new List<Node>();
   for (int i = 0; i < resources.Count; i++)
   {
    if (resources[i].value)
    {
     listAnswerRight.Add(resources[i]);
    }
   }

   List<Sprite> listSprite = new List<Sprite>();
   allSprite_4.Add(exerciseid + "step" + ans.id, listSprite);
   for (int i = 0; i < listAnswerRight.Count; i++)
   {
    if (!string.IsNullOrEmpty(listAnswerRight[i].file_path))
    {
     int index = i;
     // Names here are positions within the filtered list. For example, values [true, false, true]
     // name the "step" sprites "0" and "1" for resources 0 and 2, and the "touch" sprite "0" for
     // resource 1.
     StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listAnswerRight[i].file_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listSprite.Add(res);
       fileLoaded++;
      }
     }));
    }
   }


   for (int i = 0; i < resources.Count; i++)
   {
    if (!resources[i].value)
    {
     listTouch.Add(resources[i]);
    }
   }

   List<Sprite> listSpriteTouch = new List<Sprite>();
   // For example, exercise 364 with answer id 7 gives the key "364touch7".
   allSprite_4.Add(exerciseid + "touch" + ans.id, listSpriteTouch);
   for (int i = 0; i < listTouch.Count; i++)
   {
    if (!string.IsNullOrEmpty(listTouch[i].file_path))
    {
     int index = i;
     StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(listTouch[i].file_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listSpriteTouch.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }

  var selections = answerGetGame.selections;
  if (selections.Count > 0)
  {
   foreach (var sele in selections)
   {
    var resources = sele.resource;
    List<Sprite> listSprite = new List<Sprite>();
    allSprite_4.Add(exerciseid + "select" + sele.id, listSprite);
    for (int i = 0; i < resources.Count; i++)
    {
     if (!string.IsNullOrEmpty(resources[i].image))
     {
      int index = i;
      StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].image), index.ToString(), (res, res_2) =>
      {
       if (res_2)
       {
        listSprite.Add(res);
        fileLoaded++;
       }
      }));
     }
    }
   }
  }

  //////////////////


  var questions_2 = answerGetGame.questions;

  // Question voices are loaded in this later pass over the same questions, under "audio".
  List<AudioClip> listAudio = new List<AudioClip>();
  allAudioClip_4.Add(exerciseid + "audio", listAudio);

  for (int i = 0; i < questions_2.Count; i++)
  {
   if (!string.IsNullOrEmpty(questions_2[i].voice))
   {
    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions_2[i].voice), questions_2[i].id.ToString(), (res, res_2) =>
    {
     if (res_2)
     {
      listAudio.Add(res);
      fileLoaded++;
     }
    }));
   }
  }
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<AudioClip> listAudioTemp = new List<AudioClip>();
   allAudioClip_4.Add(exerciseid + "step" + ans.id, listAudioTemp);

   for (int i = 0; i < resources.Count; i++)
   {
    // Only correct resources load a voice. Clips are named with their original resource index,
    // unlike the image lists above.
    if (!string.IsNullOrEmpty(resources[i].voice_path) && resources[i].value)
    {
     int index = i;
     StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resources[i].voice_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listAudioTemp.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }
 }

 /// <summary>
 /// Same scheme as AddKey, writing into allSprite_12, allAudioClip_12 and clip_PLA12 for platform
 /// 12.
 /// </summary>
 void AddKey_12(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];
  if (!string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(answerGetGame.image), (res, res_2) =>
   {
    List<Sprite> listBackground = new List<Sprite>();
    listBackground.Add(res);
    // As in AddKey, the "bg" key appears only after the background download succeeds.
    allSprite_12.Add(exerciseid + "bg", listBackground);
    fileLoaded++;

   }));
  }

  if (!string.IsNullOrEmpty(answerGetGame.video))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));

   string video = LocalPathUtils.GetVideoInGame(exerciseid);

   List<string> listVideo = new List<string>();
   listVideo.Add(video);

   clip_PLA12.Add(exerciseid + "video", listVideo);
  }

  var answers = answerGetGame.answers;
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<Sprite> listSprite = new List<Sprite>();
   allSprite_12.Add(exerciseid + "step" + ans.id, listSprite);
   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].file_path))
    {
     int index = i;
     StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].file_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listSprite.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }

  var selections = answerGetGame.selections;
  if (selections.Count > 0)
  {
   foreach (var sele in selections)
   {
    var resources = sele.resource;
    List<Sprite> listSprite = new List<Sprite>();
    allSprite_12.Add(exerciseid + "select" + sele.id, listSprite);
    for (int i = 0; i < resources.Count; i++)
    {
     if (!string.IsNullOrEmpty(resources[i].image))
     {
      int index = i;
      StartCoroutine(DownloadAssetsFromURL(LocalPathUtils.GetURLString(resources[i].image), index.ToString(), (res, res_2) =>
      {
       if (res_2)
       {
        listSprite.Add(res);
        fileLoaded++;
       }
      }));
     }
    }
   }
  }

  //////////////////
  foreach (var ans in answers)
  {
   var resources = ans.resource;
   List<AudioClip> listAudioTemp = new List<AudioClip>();
   // Answer voices are keyed by answer id and named by resource position, as in AddKey.
   allAudioClip_12.Add(exerciseid + "step" + ans.id, listAudioTemp);

   for (int i = 0; i < resources.Count; i++)
   {
    if (!string.IsNullOrEmpty(resources[i].voice_path))
    {
     int index = i;
     StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(resources[i].voice_path), index.ToString(), (res, res_2) =>
     {
      if (res_2)
      {
       listAudioTemp.Add(res);
       fileLoaded++;
      }
     }));
    }
   }
  }
  var questions = answerGetGame.questions;

  List<AudioClip> listAudio = new List<AudioClip>();
  // Question voices go into one "audio" list, named by question id.
  allAudioClip_12.Add(exerciseid + "audio", listAudio);

  for (int i = 0; i < questions.Count; i++)
  {
   if (!string.IsNullOrEmpty(questions[i].voice))
   {
    StartCoroutine(DownloadAudioClipFromURL(LocalPathUtils.GetURLString(questions[i].voice), questions[i].id.ToString(), (res, res_2) =>
    {
     if (res_2)
     {
      listAudio.Add(res);
      fileLoaded++;
     }
    }));
   }
  }

 }

 /// <summary>
 /// Builds a GameVietChu for platform 6. Each answer contributes its first resource's text, image
 /// and voice, all at the answer's position, and question voices fill audioQuestGameVietChu by
 /// question position.
 /// </summary>
 private IEnumerator _getDataGameVietChu(string exerciseid)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  GameVietChu gameVietChu = new GameVietChu();
  if (string.IsNullOrEmpty(answerGetGame.image))
  {
   StartCoroutine(LoadVideoPlayer(exerciseid, true));
   gameVietChu.pathVideo = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame", exerciseid.ToString(),
    "mp4");
  }
  else
  {
   var timeStart = Utils.instance.UnixTimeNow();
   using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(LocalPathUtils.domain + answerGetGame.image))
   {
    yield return www.SendWebRequest();

    // On failure the error is logged, BGGameVietChu stays null and nothing is counted.
    if (www.isNetworkError || www.isHttpError)
    {
     Debug.Log(www.error);
    }
    else
    {
     Texture2D tempTex = new Texture2D(1, 1);
     tempTex = DownloadHandlerTexture.GetContent(www);

     fileLoaded += 1;
     gameVietChu.BGGameVietChu = tempTex;
     var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
     Debug.Log("Loaddone Image: " + LocalPathUtils.domain + answerGetGame.image + "Time: " + deltaTimeLoad);
     tempTex = null;
    }
   }
  }

  ///////////////
  gameVietChu.itemGameVietChu = new Sprite[answerGetGame.answers.Count];
  gameVietChu.audioQuestGameVietChu = new AudioClip[answerGetGame.questions.Count];
  gameVietChu.audioAnswerGameVietChu = new AudioClip[answerGetGame.answers.Count];
  gameVietChu.textAns = new string[answerGetGame.answers.Count];

  for (int i = 0; i < answerGetGame.questions.Count; i++)
  {
   StartCoroutine(LoadAudioClip(gameVietChu.audioQuestGameVietChu, LocalPathUtils.domain + answerGetGame.questions[i].voice, i));
  }
  for (int index = 0; index < answerGetGame.answers.Count; index++)
  {
   // An answer with no resources throws here, before any of its downloads start.
   gameVietChu.textAns[index] = answerGetGame.answers[index].resource[0].text;
   StartCoroutine(LoadImage(gameVietChu.itemGameVietChu, LocalPathUtils.domain + answerGetGame.answers[index].resource[0].file_path, index));

   StartCoroutine(LoadAudioClip(gameVietChu.audioAnswerGameVietChu, LocalPathUtils.domain + answerGetGame.answers[index].resource[0].voice_path, index));
   Debug.Log("viet chu:");
  }

  //CHARACTER
  for (int i = 0; i < answerGetGame.characters.Count; i++)
  {
   gameVietChu.idCharacter.Add(answerGetGame.characters[i].id);
   gameVietChu.nameCharacter.Add(answerGetGame.characters[i].code);
   gameVietChu.localPosCharacter.Add(answerGetGame.characters[i].localPos[0]);
   List<string> nameStatus = new List<string>();
   List<string> nameAction = new List<string>();
   List<float> scale = new List<float>();
   List<Vector3> targetPos = new List<Vector3>();
   // Characters are read as in GetDataGameSpeech, without alpha or map_action.
   for (int j = 0; j < answerGetGame.characters[i].resource.Count; j++)
   {
    nameStatus.Add(answerGetGame.characters[i].resource[j].status);
    nameAction.Add(answerGetGame.characters[i].resource[j].action);
    scale.Add(answerGetGame.characters[i].resource[j].scale);
    if (answerGetGame.characters[i].resource[j].targetPos != null && answerGetGame.characters[i].resource[j].targetPos.Count > 0)
    {
     targetPos.Add(answerGetGame.characters[i].resource[j].targetPos[0]);
    }
    else
    {
     targetPos.Add(new Vector3(9999, 9999, 9999));
    }
   }
   gameVietChu.nameStatus.Add(nameStatus);
   gameVietChu.nameAction.Add(nameAction);
   gameVietChu.scale.Add(scale);
   gameVietChu.targetPos.Add(targetPos);
  }

  // Registered before the answer and question downloads started above have finished.
  listGameVietChu.Add(exerciseid, gameVietChu);
 }

 /// <summary>
 /// Shared image loader for the container-based loaders. It writes into the caller's array, which
 /// is passed by reference, so the container already holding that array sees the sprite as soon as
 /// it lands. index must be within the array, which every caller sizes beforehand.
 /// </summary>
 private IEnumerator LoadImage(Sprite[] listSpr, string urlImg, int index)
 {
  var timeStart = Utils.instance.UnixTimeNow();

  using (UnityWebRequest www = new UnityWebRequest(urlImg))
  {
   // Passing true keeps the downloaded texture readable from scripts.
   DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
   www.downloadHandler = texD;

   yield return www.SendWebRequest();
   if (!www.isNetworkError && !www.isHttpError)
   {
    Texture2D myTexture = texD.texture;
    // The sprite covers the whole texture, with its pivot in the centre.
    Sprite sprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.one / 2);

    listSpr[index] = sprite;
    sprite = null;
    myTexture = null;
    // Counted only on success, after the slot is filled.
    fileLoaded += 1;
    var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;

    Debug.Log("Loaddone Image: " + urlImg + "Time: " + deltaTimeLoad);
   }
   else
   {
    Debug.Log("Download fail image...");
    // On failure it starts a fresh attempt after 5 seconds, as LoadVideoPlayer does, with no
    // limit. While the server fails, it keeps retrying and never counts.
    yield return new WaitForSeconds(5);
    StartCoroutine(LoadImage(listSpr, urlImg, index));
   }
  }
 }
 #region nen
 /// <summary>
 /// Streams a file to AudioClip/&lt;nameFile&gt;.mp3 through ToFileDownloadHandler, with a 64 KB
 /// buffer. Nothing here checks the result or counts the file; the request is released once done.
 /// </summary>
 private IEnumerator LoadAudioSpeech(string urlClip, string nameFile)
 {
  // For nameFile "364_2" this is persistentDataPath/AudioClip/364_2.mp3.
  string path = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "AudioClip", nameFile, "mp3");
  UnityWebRequest fileRequest = UnityWebRequest.Get(urlClip);
  // Start deletes the AudioClip folder, so it is created again here before any file is written
  // into it.
  System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
  ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[64 * 1024], path, nameFile, false, true);
  fileRequest.downloadHandler = toFile;
  yield return fileRequest.SendWebRequest();
  fileRequest.Dispose();
 }

 /// <summary>
 /// Waits for the clip, decodes it as MP3 with NAudioPlayer and stores it at its index, and counts
 /// it. A failed download is neither decoded nor counted, and its slot stays null.
 /// </summary>
 private IEnumerator LoadAudioClip(AudioClip[] listClip, string urlClip, int index)
 {
  var timeStart = Utils.instance.UnixTimeNow();

  WWW www = new WWW(urlClip);
  // Polls once per frame, since yielding 0 resumes on the next frame.
  while (!www.isDone)
  {
   yield return 0;
  }
  if (!string.IsNullOrEmpty(www.error))
  {
   www.Dispose();
   yield break;
  }
  AudioClip audioClip = NAudioPlayer.FromMp3Data(www.bytes);

  // Stored at the caller's position, so question or answer order is kept even when clips finish
  // out of order.
  listClip[index] = audioClip;
  fileLoaded += 1;
  www.Dispose();
 }

 /// <summary>
 /// Downloads an image and hands the sprite to the callback with true. On failure it retries
 /// forever, 5 seconds apart as LoadImage does, so the callback never sees false.
 /// </summary>
 IEnumerator DownloadAssetsFromURL(string url, System.Action<Sprite, bool> sprite)
 {
  var timeStart = Utils.instance.UnixTimeNow();
  // Not wrapped in using: it is disposed at the end, after the callback has run or after the retry
  // has been started.
  UnityWebRequest uwr = new UnityWebRequest(url);
  DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
  uwr.downloadHandler = texD;
  yield return uwr.SendWebRequest();

  if (!uwr.isNetworkError && !uwr.isHttpError)
  {
   var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
   Debug.Log("Loaddone Image: " + url + "Time: " + deltaTimeLoad);

   Texture2D myTexture = texD.texture;
   Sprite sprite2 = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.one / 2);
   // The callback runs at once, on the main thread, and is what adds the sprite to a list and
   // raises fileLoaded.
   sprite(sprite2, true);
  }
  else
  {
   Debug.Log(uwr.error);
   yield return new WaitForSeconds(5);
   StartCoroutine(DownloadAssetsFromURL(url, sprite));
  }
  uwr.Dispose();
 }

 /// <summary>
 /// Same as the overload above, except that the sprite is named with index before the callback,
 /// which lets callers tell list entries apart after out-of-order completion.
 /// </summary>
 IEnumerator DownloadAssetsFromURL(string url,string index, System.Action<Sprite, bool> sprite)
 {
  var timeStart = Utils.instance.UnixTimeNow();
  UnityWebRequest uwr = new UnityWebRequest(url);
  DownloadHandlerTexture texD = new DownloadHandlerTexture(true);
  uwr.downloadHandler = texD;
  yield return uwr.SendWebRequest();
  if (!uwr.isNetworkError && !uwr.isHttpError)
  {
   var deltaTimeLoad = Utils.instance.UnixTimeNow() - timeStart;
   Debug.Log("Loaddone Image: " + url + "Time: " + deltaTimeLoad);

   Texture2D myTexture = texD.texture;
   Sprite sprite2 = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.one / 2);
   sprite2.name = index;
   sprite(sprite2, true);
  }
  else
  {
   Debug.Log(uwr.error);
   yield return new WaitForSeconds(5);
   StartCoroutine(DownloadAssetsFromURL(url,index, sprite));
  }
  uwr.Dispose();
 }

 /// <summary>
 /// Decodes an MP3 and passes it to the callback with true, named by id. A failed download is not
 /// decoded, and the callback gets false.
 /// </summary>
 IEnumerator DownloadAudioClipFromURL(string url, string id, System.Action<AudioClip, bool> audio)
 {
  var timeStart = Utils.instance.UnixTimeNow();
  // Polled once per frame until done, as in LoadAudioClip.
  WWW www = new WWW(url);
  while (!www.isDone)
  {
   yield return 0;
  }
  if (!string.IsNullOrEmpty(www.error))
  {
   audio(null, false);
   yield break;
  }
  AudioClip audioClip = NAudioPlayer.FromMp3Data(www.bytes);
  // The caller passes a resource position or a question id, which becomes the clip's name.
  audioClip.name = id;
  audio(audioClip, true);
 }



 /// <summary>
 /// Adds the number of files expected for one exercise to totalFileLoad. Every case counts a
 /// non-empty image and video, plus each question's voice and image. Answer file paths are always
 /// counted, and answer voices are counted except for platforms 8 and 10. Selection images count
 /// for platforms 1, 2, 3, 4, 12 and 13. Platform 11 counts no answers at all. An unknown platform
 /// adds nothing.
 /// </summary>
 private void CountingTotalFiles(string exerciseid,int mPlatformId)
 {
  Data dataCounting = APIRequest.instance.dicData[exerciseid];
  // For example, platform 8 with an image, no video, two questions with a voice each and three
  // answers with one file each gives 1 + 2 + 3 = 6.
  switch (mPlatformId)
  {
   case 6:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }

    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 3:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }

    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }

    // Platform 3 counts selection images without first checking the list count. A loop over an
    // empty list adds nothing either way.
    for (int i = 0; i < dataCounting.selections.Count; i++)
    {
     for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
     {
      if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 1:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    if (dataCounting.selections.Count > 0)
    {
     for (int i = 0; i < dataCounting.selections.Count; i++)
     {
      for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
      {
       if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
       {
        totalFileLoad += 1;
       }
      }
     }
    }

    break;
   case 2:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    if (dataCounting.selections.Count > 0)
    {
     for (int i = 0; i < dataCounting.selections.Count; i++)
     {
      for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
      {
       if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
       {
        totalFileLoad += 1;
       }
      }
     }
    }

    break;
   case 8:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 4:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    if (dataCounting.selections.Count > 0)
    {
     for (int i = 0; i < dataCounting.selections.Count; i++)
     {
      for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
      {
       if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
       {
        totalFileLoad += 1;
       }
      }
     }
    }
    break;
   case 7:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 11:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    break;
   case 10:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 13:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    for (int i = 0; i < dataCounting.selections.Count; i++)
    {
     for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
     {
      if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
      {
       totalFileLoad += 1;
      }
     }
    }
    break;
   case 12:
    if (!string.IsNullOrEmpty(dataCounting.image))
    {
     totalFileLoad += 1;
    }
    if (!string.IsNullOrEmpty(dataCounting.video))
    {
     totalFileLoad += 1;
    }
    for (int i = 0; i < dataCounting.questions.Count; i++)
    {
     if (!string.IsNullOrEmpty(dataCounting.questions[i].voice))
     {
      totalFileLoad += 1;
     }
     if (!string.IsNullOrEmpty(dataCounting.questions[i].image))
     {
      totalFileLoad += 1;
     }
    }
    for (int j = 0; j < dataCounting.answers.Count; j++)
    {
     for (int k = 0; k < dataCounting.answers[j].resource.Count; k++)
     {
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].file_path))
      {
       totalFileLoad += 1;
      }
      if (!string.IsNullOrEmpty(dataCounting.answers[j].resource[k].voice_path))
      {
       totalFileLoad += 1;
      }
     }
    }
    if (dataCounting.selections.Count > 0)
    {
     for (int i = 0; i < dataCounting.selections.Count; i++)
     {
      for (int j = 0; j < dataCounting.selections[i].resource.Count; j++)
      {
       if (!string.IsNullOrEmpty(dataCounting.selections[i].resource[j].image))
       {
        totalFileLoad += 1;
       }
      }
     }
    }

    break;
  }
  Debug.Log("TotalFileLoad: " + totalFileLoad);
 }

 public void ShowDebugLoadVideo(string filepath, long time)
 {
  Debug.Log("VideoLoadDone: " +filepath + "  TIME:  " +  time );
 }

 /// <summary>
 /// Downloads or reuses the background video for an exercise. When the file is already known to be
 /// present, it registers a GameVideo with its local path and counts it. Otherwise it streams the
 /// video to disk through ToFileDownloadHandler. In the download branches this method neither
 /// raises fileLoaded nor adds to listGameVideo.
 /// </summary>
 private IEnumerator LoadVideoPlayer(string exerciseid, bool isVideoInGame)
 {
  Data answerGetGame = APIRequest.instance.dicData[exerciseid];

  // These four ids are stored under VideoGame1 and tracked by the PlayerPrefs key "Video" plus the
  // id, for example "Video516". Every other id uses the VideoGame folder and
  // HomeManager.instance.keyLoadVideo.
  if (exerciseid == "516" || exerciseid == "517" || exerciseid == "518" || exerciseid == "519")
  {
   string path2 = Application.persistentDataPath + "/" + "VideoGame1" + "/" + exerciseid.ToString() + ".mp4";
   // Any stored value except 1 leads to a fresh download: an existing file is deleted first, so a
   // partial file is never reused.
   if (PlayerPrefs.GetInt("Video" + exerciseid, 0) != 1)
   {
    if (File.Exists(path2))
    {
     File.Delete(path2);
    }
    string path = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame1",
     exerciseid.ToString(),
     "mp4");
    UnityWebRequest fileRequest = UnityWebRequest.Get(LocalPathUtils.domain + answerGetGame.video);
    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
    // The same 64 KB buffer size as LoadAudioSpeech. isVideoInGame is passed through to the
    // handler unchanged.
    ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[64 * 1024], path, exerciseid, false, isVideoInGame);
    fileRequest.downloadHandler = toFile;

    yield return fileRequest.SendWebRequest();
    // On failure it waits 5 seconds, cancels the handler and starts a new attempt, then this
    // coroutine disposes its own request. A new attempt is started after each failure.
    if (fileRequest.isNetworkError || fileRequest.isHttpError)
    {
     yield return new WaitForSeconds(5);
     toFile.Cancel();
     StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
     Debug.Log(fileRequest.error);
     Debug.Log("ERROROROOROROR");
    }
    fileRequest.Dispose();
   }
   else
   {
    GameVideo gameVideo = new GameVideo();
    gameVideo.pathVideoLocal = path2;
    // Counted with no download, since the stored flag marks the file as present.
    fileLoaded += 1;

    // A second registration of the same id throws, because Dictionary.Add rejects duplicate keys.
    listGameVideo.Add(exerciseid, gameVideo);
   }
  }
  else
  {
   string path1 = Application.persistentDataPath + "/" + "VideoGame" + "/" + exerciseid.ToString() + ".mp4";
   // An entry set to true reuses the local file. An entry set to false, or no entry at all,
   // downloads it; the two download branches are identical.
   if (HomeManager.instance.keyLoadVideo.ContainsKey(exerciseid))
   {
    if (HomeManager.instance.keyLoadVideo[exerciseid])
    {
     GameVideo gameVideo = new GameVideo();
     gameVideo.pathVideoLocal = path1;
     fileLoaded += 1;

     listGameVideo.Add(exerciseid, gameVideo);
    }
    else
    {
     string path = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame",
      exerciseid.ToString(),
      "mp4");
     UnityWebRequest fileRequest = UnityWebRequest.Get(LocalPathUtils.domain + answerGetGame.video);
     System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
     ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[64 * 1024], path, exerciseid, false, isVideoInGame);
     fileRequest.downloadHandler = toFile;

     yield return fileRequest.SendWebRequest();
     if (fileRequest.isNetworkError || fileRequest.isHttpError)
     {
      yield return new WaitForSeconds(5);
      toFile.Cancel();
      StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
      Debug.Log(fileRequest.error);
      Debug.Log("ERROROROOROROR");
     }
     fileRequest.Dispose();
    }
   }
   else
   {
    string path = string.Format("{0}/{1}/{2}.{3}", Application.persistentDataPath, "VideoGame",
     exerciseid.ToString(),
     "mp4");
    UnityWebRequest fileRequest = UnityWebRequest.Get(LocalPathUtils.domain + answerGetGame.video);
    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
    ToFileDownloadHandler toFile = new ToFileDownloadHandler(new byte[64 * 1024], path, exerciseid, false, isVideoInGame);
    fileRequest.downloadHandler = toFile;

    yield return fileRequest.SendWebRequest();
    if (fileRequest.isNetworkError || fileRequest.isHttpError)
    {
     yield return new WaitForSeconds(5);
     toFile.Cancel();
     StartCoroutine(LoadVideoPlayer(exerciseid, isVideoInGame));
     Debug.Log(fileRequest.error);
     Debug.Log("ERROROROOROROR");
    }
    fileRequest.Dispose();
   }
  }
 }
 #endregion

 /// <summary>
 /// Maps a character code to an entry of listCharacter by fixed position, and returns null for any
 /// code not listed. "ant", "ant_1", "ant_2" and "ant_3" all share position 4, and no code uses
 /// position 11. "character_a" needs at least 23 entries; a shorter list throws
 /// ArgumentOutOfRangeException for the higher positions.
 /// </summary>
 public GameObject SwitchCharacter(string nameCharacter)
 {
  GameObject objChracter = null;
  switch (nameCharacter)
  {
   case "girl":
    objChracter = listCharacter[0];
    break;
   case "apple_1":
    objChracter = listCharacter[1];
    break;
   case "apple_2":
    objChracter = listCharacter[2];
    break;
   case "apple_3":
    objChracter = listCharacter[3];
    break;
   case "ant":
    objChracter = listCharacter[4];
    break;
   case "boy":
    objChracter = listCharacter[5];
    break;
   case "alligator":
    objChracter = listCharacter[6];
    break;
   case "hippo":
    objChracter = listCharacter[7];
    break;
   case "monkey":
    objChracter = listCharacter[8];
    break;
   case "mother":
    objChracter = listCharacter[9];
    break;
   case "rabbit":
    objChracter = listCharacter[10];
    break;
   case "alligator_1":
    objChracter = listCharacter[12];
    break;
   case "alligator_2":
    objChracter = listCharacter[13];
    break;
   case "alligator_3":
    objChracter = listCharacter[14];
    break;
   case "a_1":
    objChracter = listCharacter[15];
    break;
   case "a_2":
    objChracter = listCharacter[16];
    break;
   case "banana_1":
    objChracter = listCharacter[17];
    break;
   case "banana_2":
    objChracter = listCharacter[18];
    break;
   case "ant_1":
    objChracter = listCharacter[4];
    break;
   case "ant_2":
    objChracter = listCharacter[4];
    break;
   case "ant_3":
    objChracter = listCharacter[4];
    break;
   case "owl":
    objChracter = listCharacter[19];
    break;
   case "word_a":
    objChracter = listCharacter[20];
    break;
   case "grandma":
    objChracter = listCharacter[21];
    break;
   case "character_a":
    objChracter = listCharacter[22];
    break;
  }
  return objChracter;
 }
}
