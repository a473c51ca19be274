// Stand-in for the KKSpeech speech-recognition plugin: the microphone permission status (a test can set it); nothing ever records.
using UnityEngine;

namespace KKSpeech
{
    public enum AuthorizationStatus { NotDetermined, Authorized, Denied }

    public class SpeechRecognizer : MonoBehaviour
    {
        static AuthorizationStatus status = AuthorizationStatus.NotDetermined;

        public static AuthorizationStatus GetAuthorizationStatus() => status;

        /// <summary>Host/test: the answer the user gave to the microphone permission request.</summary>
        public static void SetAuthorizationStatus(AuthorizationStatus value)
        {
            status = value;
        }

        public static void StopIfRecording()
        {
        }
    }
}
