using UnityEngine;

/// <summary>
/// The 3D stage of the open-box page: the box, the root of the cards and their places for 2, 3 and 4 cards
/// (children "_2Card", "_3Card", "_4Card" of CardsPositions, one place each, in a row).
/// </summary>
public class OpenBoxes3DElements : MonoBehaviour
{
    private const float CardsSpacing = 2.5f;

    public Box3d Box3DRef;
    public Transform CardsPositions;
    public Transform CardsRoot;

    private void Awake()
    {
        if (Box3DRef == null)
        {
            Box3DRef = new GameObject("Box3D").AddComponent<Box3d>();
            Box3DRef.transform.SetParent(transform, false);
        }
        foreach (CardsSpawnSetup setup in new[] { CardsSpawnSetup._2Card, CardsSpawnSetup._3Card, CardsSpawnSetup._4Card })
        {
            if (CardsPositions.Find(setup.ToString()) == null)
            {
                AddPlaces(setup);
            }
        }
    }

    private void AddPlaces(CardsSpawnSetup setup)
    {
        Transform places = new GameObject(setup.ToString()).transform;
        places.SetParent(CardsPositions, false);
        int count = (int)setup;
        for (int i = 0; i < count; i++)
        {
            Transform place = new GameObject("Place" + (i + 1)).transform;
            place.SetParent(places, false);
            place.localPosition = new Vector3((i - (count - 1) * 0.5f) * CardsSpacing, 0f, 0f);
        }
    }
}
