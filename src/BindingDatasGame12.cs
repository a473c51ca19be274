using UnityEngine;

/// <summary>
/// Platform-12 activity; gameID is the exercise it plays.
/// </summary>
public class BindingDatasGame12 : MonoBehaviour
{
    public int gameID;
}
