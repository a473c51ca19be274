using System;
using UnityEngine;
using UnityEngine.UI;


#if UNITY_ANDROID
public class TestCallAndroid : MonoBehaviour
{
    public Text textLb;
    // Start is called before the first frame update
    void Start()
    {
        //phần test
        AndroidJavaClass myClass = new AndroidJavaClass("com.sollabex.mylibrary.Bridge");

        textLb.text = myClass.CallStatic<String>("returnTestString");
        Debug.Log(myClass.CallStatic<String>("returnTestString"));

        AndroidJavaObject activityContext = new AndroidJavaObject("com.sollabex.mylibrary.Bridge");
        activityContext.CallStatic("callSpeech");

       
        



    }

    // Update is called once per frame
    void Update()
    {
        
    }


    //function Deepspeech

    public void StartRecord(){

        AndroidJavaClass deeSpeechC = new AndroidJavaClass("com.sollabex.mylibrary.DeepSpeech");

        deeSpeechC.Call("startListening");
    }
    public void StopRecord(){
        AndroidJavaClass deeSpeechC = new AndroidJavaClass("com.sollabex.mylibrary.DeepSpeech");
        deeSpeechC.Call("stopListening");
        textLb.text = ReturnText();
    }


    private string ReturnText(){
           AndroidJavaClass deeSpeechC = new AndroidJavaClass("com.sollabex.mylibrary.DeepSpeech");
           string speechText = deeSpeechC.Call<string >("exportSpeechToString"); 
           return speechText; 
    }
}
#endif
