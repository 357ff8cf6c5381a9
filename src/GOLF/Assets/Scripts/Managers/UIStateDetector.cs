using System.Collections.Generic;

// Follows which page is on top of the screen, and which one was before it (read when a page opens, its origin is the page it opened over).
public class UIStateDetector : Manager<UIStateDetector>
{
    private string currentPage = string.Empty;
    private string previousPage = string.Empty;

    public string CurrentPage
    {
        get { Refresh(); return currentPage; }
    }

    public string PreviousPage
    {
        get { Refresh(); return previousPage; }
    }

    private void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        if (UIManager.Instance == null)
        {
            return;
        }

        string topPage = GetTopPageName(UIManager.Instance.GetAllActiveObjects());
        if (topPage != null && topPage != currentPage)
        {
            previousPage = currentPage;
            currentPage = topPage;
        }
    }

    private static string GetTopPageName(List<UIObject> activeObjects)
    {
        UIObject top = null;
        for (int i = 0; i < activeObjects.Count; i++)
        {
            UIObject obj = activeObjects[i];
            if (!(obj is UIPage || obj is UIPopup))
            {
                continue;
            }
            if (top == null || obj.Offset > top.Offset
                || (obj.Offset == top.Offset && obj.transform.GetSiblingIndex() > top.transform.GetSiblingIndex()))
            {
                top = obj;
            }
        }
        return top == null ? null : top.GetType().Name;
    }
}
