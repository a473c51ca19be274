// Stand-in for the WebGL speech-detection plugin (UnityWebGLSpeechDetection): the members the code names; no browser proxy is ever launched.
using UnityEngine;

namespace UnityWebGLSpeechDetection
{
    public interface ISpeechDetectionPlugin
    {
        bool IsAvailable();
        void ManagementLaunchProxy();
        void SetLanguage(string language);
    }

    public class ProxySpeechDetectionPlugin : MonoBehaviour, ISpeechDetectionPlugin
    {
        /// <summary>The proxy's browser process; stays null since none is launched.</summary>
        public static System.Diagnostics.Process process;

        public static ProxySpeechDetectionPlugin GetInstance() => FindObjectOfType<ProxySpeechDetectionPlugin>();

        public bool IsAvailable() => false;

        public void ManagementLaunchProxy()
        {
        }

        public void SetLanguage(string language)
        {
        }
    }
}
