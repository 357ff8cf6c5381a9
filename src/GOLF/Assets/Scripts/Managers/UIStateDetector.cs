using System.Collections.Generic;

// Follows which page is on top of the screen, and which one was before it.
public class UIStateDetector : Manager<UIStateDetector>
{
    public string CurrentPage { get; private set; } = string.Empty;
    public string PreviousPage { get; private set; } = string.Empty;

    private void Update()
    {
        if (UIManager.Instance == null)
        {
            return;
        }

        string topPage = GetTopPageName(UIManager.Instance.GetAllActiveObjects());
        if (topPage != null && topPage != CurrentPage)
        {
            PreviousPage = CurrentPage;
            CurrentPage = topPage;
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
