/*
 * Shows the local player's position in rush mode and recolours outlines, shadows and a glow
 * depending on whether the player leads, driven by the RankChanged event that is subscribed in
 * Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerScoreRush : MonoBehaviour {

    public UILeaderboardPositionText PositionObject;
    public List<Outline> outlinesToChange;
    public List<Shadow> shadowsToChange;

    public Image glow;

    public Color firstPositionOutlineColor = Color.white;
    public Color otherPositionOutlineColor = Color.white;
    
    public Color firstPositionGlowColor = Color.white;
    public Color otherPositionGlowColor = Color.white;

    public Color firstPositionShadowColor = Color.white;
    public Color otherPositionShadowColor = Color.white;

    private UIResizableObject currentRankObj;
    private GolfPlayer player;

    private int currentRank;
    private float cursor;

    void Reset()
    {
    }

    private void Start()
    {
        GameManager.Instance.ThePlayer.RankChanged += OnPlayerRankChanged;
    }

    void Update()
    {
    }

    private void OnDestroy()
    {
        GameManager.Instance.ThePlayer.RankChanged -= OnPlayerRankChanged;
    }

    /// <summary>
    /// Resets only the label to first place; the colours keep their current values.
    /// </summary>
    public void Clear()
    {
        PositionObject.SetPositionText(1);
    }

    /// <summary>
    /// Rank 1 uses the first-position colours and any other rank the other ones. Each index i is
    /// used for both outlinesToChange and shadowsToChange, so the shadow list needs at least as
    /// many entries as the outline list.
    /// </summary>
    private void OnPlayerRankChanged(int rank)
    {
        PositionObject.SetPositionText(rank);
        for (int i = 0; i < outlinesToChange.Count; i++) {
            if (rank == 1)
            {
                outlinesToChange[i].effectColor = firstPositionOutlineColor;
                shadowsToChange[i].effectColor = firstPositionShadowColor;
            }
            else
            {
                outlinesToChange[i].effectColor = otherPositionOutlineColor;
                shadowsToChange[i].effectColor = otherPositionShadowColor;
            }
        }
        glow.color = rank == 1 ? firstPositionGlowColor : otherPositionGlowColor;
    }
}
