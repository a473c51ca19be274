/*
 * Reloads the Game scene on start by unloading it, waiting one second and loading it again
 * additively.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplayGamesController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DelayTime());
    }

    IEnumerator DelayTime()
    {

        
            SceneManager.UnloadSceneAsync("Game");
             // WaitForSeconds uses scaled time, so a zero time scale holds the reload.
             yield return new WaitForSeconds(1);
              SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive).completed += LoadSceneCompleted;
            
        

       
        
        
    }

    
    void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
      

    }
}
