using UnityEngine;

namespace Game_1_Demo
{
    /// <summary>
    /// Platform-1 activity; gameID is the exercise it plays.
    /// </summary>
    public class BindingDatasGame1 : MonoBehaviour
    {
        public int gameID;
    }
}
