using UnityEngine;

/// <summary>
/// The box on the open-box page: its category's model (the box database), opened by a tap,
/// the cards flying out from SpawnStartTr.
/// </summary>
public class Box3d : MonoBehaviour
{
    public Transform SpawnStartTr;

    [SerializeField]
    private Transform modelRoot;

    private UIOpenBoxPage page;
    private BoxData boxData;
    private GameObject model;

    public void SetPage(UIOpenBoxPage page)
    {
        this.page = page;
    }

    public void Setup(BoxCategory category)
    {
        RemoveModel();
        boxData = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(category.ToString());
        if (boxData != null && boxData.boxMdl != null)
        {
            model = Instantiate(boxData.boxMdl, modelRoot, false);
            model.SetActive(true);
        }
    }

    public void OnTap()
    {
        page.OpenBox();
    }

    /// <summary>The box opens: its opening effect plays where the cards come out.</summary>
    public void OnSpawn()
    {
        if (boxData != null && boxData.FxOpen != null)
        {
            GameObject fx = Instantiate(boxData.FxOpen, SpawnStartTr, false);
            fx.SetActive(true);
            Destroy(fx, 2f);
        }
    }

    public void DestroyWithEffect()
    {
        RemoveModel();
        gameObject.SetActive(false);
    }

    private void RemoveModel()
    {
        if (model != null)
        {
            Destroy(model);
            model = null;
        }
    }
}
