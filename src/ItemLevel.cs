using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-detail list entry; its sibling index selects the lesson, so list order must match the
/// lesson order.
/// </summary>
public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickItemLevel()
    {
        HomeManager.instance.OnClickLessonInLevelDetail(gameObject.transform.GetSiblingIndex());
    }
}
