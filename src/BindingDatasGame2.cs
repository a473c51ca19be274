using UnityEngine;

namespace Game_2
{
    /// <summary>
    /// Platform-2 activity; gameID is the exercise it plays.
    /// </summary>
    public class BindingDatasGame2 : MonoBehaviour
    {
        public int gameID;
    }
}
