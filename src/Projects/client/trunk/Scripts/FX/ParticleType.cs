/*
 * Two particle kinds, implicitly Shop 0 and LuckyShot 1.
 */
using UnityEngine;

public enum ParticleType
{
    Shop,
    LuckyShot
}
