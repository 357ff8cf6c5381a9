/*
 * Reveal effect kinds. The enum is serializable, so Unity stores the underlying integers and
 * reordering the members changes saved data.
 */
using System;

[Serializable]
public enum RevealEffectsTypes
{
    Premium,
    Vip,
    Random,
}
