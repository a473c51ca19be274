/*
 * Reports the device's network state from Unity's Application.internetReachability. One method
 * returns a yes/no answer and the other only logs which kind of route is available.
 */
using UnityEngine;

public class CheckInternetConnection
{
    public static bool CheckConnectionNow()
    {
        // Carrier data and local network both count as connected; only NotReachable yields false.
        if(Application.internetReachability == NetworkReachability.NotReachable)
            return false;
        else
            return true;
    }
    public static void CheckConnectionStatus()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                Debug.Log("NotReachable");
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                Debug.Log("ReachableViaCarrierDataNetwork");
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                Debug.Log("ReachableViaLocalAreaNetwork");
                break;
            default:
                Debug.Log("DefaultText");
                break;
        }
    }
}
