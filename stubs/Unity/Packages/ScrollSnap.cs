// Stand-in for the UI Extensions scroll snap (UnityEngine.UI.Extensions): pages are its content's children, one shown at a time.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnapBase : MonoBehaviour
    {
        /// <summary>The scroll view's content; each child is a page.</summary>
        public Transform content;

        int _currentPage;

        public int CurrentPage => _currentPage;

        public int _screens => content.childCount;

        public void ChangePage(int page)
        {
            if (page < 0 || page >= _screens) return;
            _currentPage = page;
            // Slides the content so the page sits where the view shows it.
            Vector3 at = content.localPosition;
            content.localPosition = new Vector3(-content.GetChild(page).localPosition.x, at.y, at.z);
        }

        public void NextScreen() => ChangePage(_currentPage + 1);
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
    }
}
