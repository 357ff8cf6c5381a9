/*
 * Serializable references to a friend row's GameObject and its name, league and rank text fields,
 * with no winnings field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
internal struct UILBFDataOut
{
    public GameObject friendGo;
    public Text tfName;
    public Text tfLeague;
    public Text tfLeagueRank;
}
