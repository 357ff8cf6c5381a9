/*
 * Declares a MonoBehaviour component that adds no members of its own.
 */
using golf;
using UnityEngine;

public class MonkeyLearningAutomation : MonoBehaviour
{
}
