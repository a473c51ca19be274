using UnityEngine;

namespace Game_4
{
    /// <summary>
    /// Platform-4 activity; gameID is the exercise it plays.
    /// </summary>
    public class BindingDatasGame4 : MonoBehaviour
    {
        public int gameID;
    }
}
