/*
 * Six easing choices, implicitly numbered Custom 0 through Quintic 5.
 */
using UnityEngine;

public enum PulseEffectEasingTypes
{
    Custom,
    Linear,
    Quad,
    Cubic,
    Quartic,
    Quintic
}
