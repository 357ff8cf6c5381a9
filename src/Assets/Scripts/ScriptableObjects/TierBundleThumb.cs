/*
 * Asset holding a tier's logo and snapshot sprites.
 */
using UnityEngine;

public class TierImagesBundleData : ScriptableObject
{
    public Sprite Logo = null;
    public Sprite Snap = null;
}
