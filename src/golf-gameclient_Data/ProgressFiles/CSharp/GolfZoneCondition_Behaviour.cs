using UnityEngine;

public class GolfZoneCondition_Behaviour : MonoBehaviour
{
}
