/*
 * Keeps the classic-mode score and position labels in step with the local player's ScoreChanged
 * and RankChanged events, subscribing in Start and unsubscribing in OnDestroy so a destroyed
 * object is no longer called.
 */
using UnityEngine;
using DALTETEC.Core;

public class UIPlayerScoreClassic : MonoBehaviour {

    [Header("objects")]
    public UILeaderboardPositionText PositionObject;
    public UILeaderboardPositionText ScoreObject;

    private GolfPlayer player;
    public bool IsAnimating { get; set; }

    private void Start()
    {
        GameManager.Instance.ThePlayer.ScoreChanged += OnPlayerScoreChanged;
        GameManager.Instance.ThePlayer.RankChanged += OnPlayerRankChanged;
    }

    private void OnDestroy()
    {
        GameManager.Instance.ThePlayer.ScoreChanged -= OnPlayerScoreChanged;
        GameManager.Instance.ThePlayer.RankChanged -= OnPlayerRankChanged;
    }

    /// <summary>
    /// Sets the display to a score of 0 and first place before any event arrives.
    /// </summary>
    public void Clear()
    {
        ScoreObject.SetScoreText(0);
        PositionObject.SetPositionText(1);
    }

    private void OnPlayerScoreChanged(int score)
    {
        ScoreObject.SetScoreText(score);
    }

    private void OnPlayerRankChanged(int rank)
    {
        PositionObject.SetPositionText(rank);
    }
}
