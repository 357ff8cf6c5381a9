using UnityEngine;

public class GolfElementPhysics : MonoBehaviour
{
}
