/*
 * Two force field modes, implicitly Attractive 0 and Repulsive 1.
 */
using UnityEngine;

public enum ForceFieldMode
{
    Attractive, Repulsive
}
