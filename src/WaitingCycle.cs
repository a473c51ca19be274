/*
 * Shows and hides one loading indicator shared across the program, using the same lazy
 * lookup-or-create pattern as PopupManager with the "CircleLoading" resource. Calls are not
 * counted, so one HideCycle hides the indicator however many WaitingForResponse calls came before
 * it.
 */
using UnityEngine;

public class WaitingCycle : MonoBehaviour
{
    private static WaitingCycle _instance;
    public static WaitingCycle Instance
    {
        get
        {
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<WaitingCycle>();
                if (!_instance)
                {
                    GameObject go = Instantiate(Resources.Load("CircleLoading"), GameObject.FindGameObjectWithTag("PopupRoot").transform) as GameObject;
                    go.name = "CircleLoading";
                    _instance = go.GetComponent<WaitingCycle>();
                }
            }
            return _instance;
        }
    }

    public static bool isShuttingDown = false;

    public GameObject load;
    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A given transform reparents load and leaves it there, because HideCycle does not move it
    /// back.
    /// </summary>
    public static void WaitingForResponse(Transform transform = null)
    {
        if (transform)
        {
            Instance.load.transform.SetParent(transform);
        }
        // Last sibling order draws the indicator above its siblings.
        Instance.load.transform.SetAsLastSibling();
        Instance.load.SetActive(true);
    }

    public static void HideCycle()
    {
        Instance.load.SetActive(false);
    }
}
