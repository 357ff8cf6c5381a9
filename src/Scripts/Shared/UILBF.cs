/*
 * Serializable references to a friend row's GameObject and its name, league, rank and winnings
 * text fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
internal struct UILBFDataIn
{
    public GameObject friendGo;
    public Text tfName;
    public Text tfLeague;
    public Text tfLeagueRank;
    public Text TfWinnings;
}
