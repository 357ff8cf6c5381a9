/*
 * Drives a ring-shaped golf target made of LuckyShotTargetArea rings ordered innermost first.
 * Start configures each ring from its disc config and then finds the player, which GetTargetArea
 * needs to map the ball's horizontal distance from the hole to a ring. Neighbouring rings share a
 * boundary, kept in step by SetAreaInnerRadius and SetAreaOuterRadius. Rings removed from the
 * list, at once or after a shrinking animation, drop out of hit tests and the generation
 * animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class LuckyShotTarget : MonoBehaviour 
{
    [SerializeField] private ParticleSystem[] ballParticlesOnTargetArea;
    [SerializeField] private ParticleSystem   ballParticleOnRespawn;
    [SerializeField] private ParticleSystem   holeParticle;
    [SerializeField] private ParticleSystem   premiumParticleStart;

    [SerializeField] private List<LuckyShotTargetArea> targetAreaList;
    GolfPlayer player;

    [SerializeField] float animationDelayAdditive  = 0.2f;
    [SerializeField] float animateRingHidingTime   = 0.5f;
    [SerializeField] float innerRingResizeLimit = 0.374f;

    /// <summary>
    /// Editor reset callback that fills the serialized references from children by name; First
    /// throws when no child matches.
    /// </summary>
    void Reset()
    {
        ballParticlesOnTargetArea = GetComponentsInChildren<ParticleSystem>(true)
                                                                  .Where(x => x.name.Contains("BallOnTarget"))
                                                                  .ToArray();
        ballParticleOnRespawn     = GetComponentsInChildren<ParticleSystem>(true).First(x => x.name.Contains("BallAppear"));
        holeParticle              = GetComponentsInChildren<ParticleSystem>(true).First(x => x.name.Contains("HoleParticles"));
        targetAreaList = GetComponentsInChildren<LuckyShotTargetArea>(true).ToList();
    }

    void Start()
    {
        Init();

        if(GameManager.Instance)
            player = GameManager.Instance.ThePlayer;
        else
            player = FindObjectOfType<GolfPlayer>();
    }

    void Init()
	{
        holeParticle.gameObject.SetActive(true);
        holeParticle.Stop();
        ballParticleOnRespawn.gameObject.SetActive(true);
        ballParticleOnRespawn.Stop();
        if(premiumParticleStart)
        {
            premiumParticleStart.gameObject.SetActive(true);
            premiumParticleStart.Stop();
        }

        for(int i = 0; i < ballParticlesOnTargetArea.Length; i++)
        {
            ParticleSystem ps = ballParticlesOnTargetArea[i];
            ps.gameObject.SetActive(true);
            ps.Stop();
        }

        // List position i takes disc config i and the 1-based Index i + 1, which later code uses
        // to fetch that config again.
        for(int i = 0; i < targetAreaList.Count; i++)
        {
            var data = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotDiscConfig(i);
            targetAreaList[i].Init(data, i+1);
        }
	}

    public void PlayHoleParticle()
    {
        holeParticle.Play();
    }

	public void PlayBallEffectOnRespawn(Vector3 position)
    {
        ballParticleOnRespawn.transform.position = position;
        ballParticleOnRespawn.Play();
    }

    public void PlayBallEffectOnTargetArea(Vector3 position, int areaIndex)
    {
        // areaIndex is the 1-based Index, so Index 1 plays the first landing particle.
        var ps = ballParticlesOnTargetArea[areaIndex - 1];
        ps.transform.position = position;
        ps.Play();
    }

    public void PlayPremiumEffects()
    {
        premiumParticleStart.Play();

        for(int i = 0; i < targetAreaList.Count; i++)
        {
            targetAreaList[i].SetupPremiumParticle(true);
        }
    }

	public void StopAllBallEffects()
    {
        if(gameObject.activeInHierarchy)
        {
            for(int i = 0; i < ballParticlesOnTargetArea.Length; i++)
                ballParticlesOnTargetArea[i].Stop();
        }
    }

	public LuckyShotTargetArea GetTargetArea()
    {
        Vector3 ballPosition = player.BallRigidbody.transform.position;
        Vector3 holePosition = player.CurrentHole.GetHolePos();
        // Levelling the hole to the ball's height makes the distance horizontal only.
        holePosition.y = ballPosition.y;

        float distanceFromHole = (ballPosition - holePosition).magnitude;

        // Rings are tested innermost first and the first match wins; the innermost ring counts
        // from the centre, the others need the distance above their inner radius. Example: inner
        // 1, outer 2, extra 0.2 matches a distance between 1 and 2.2, both exclusive.
        for(int i = 0; i < targetAreaList.Count; i++)
        {
            LuckyShotTargetArea area = targetAreaList[i];
            float additionalOuterRadius = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotDiscConfig(area.Index-1).AdditionalOuterRadius;
            if(i == 0)
            {
                if(distanceFromHole < area.OuterRadius + additionalOuterRadius)
                    return area;
            }
            else
            {
                if(distanceFromHole > area.InnerRadius &&
                   distanceFromHole < area.OuterRadius + additionalOuterRadius)
                    return area;
            }
        }
        // Null means the ball lies outside every remaining ring.
        return null;
    }

    public LuckyShotTargetArea GetInnermostTargetArea()
    {
        return targetAreaList[0];
    }

    public void RemoveAreaAnimated(LuckyShotTargetArea area)
    {
        StartCoroutine(AnimateRingHidingCoroutine(area, animateRingHidingTime));
    }

    public ReadOnlyCollection<LuckyShotTargetArea> GetAreaList()
    {
        return targetAreaList.AsReadOnly();
    }

    public void Animate(float time, List<int> wonPrizes)
    {
        // wonPrizes is indexed by area Index, so element 0 is skipped; a 1 removes that ring
        // without animation before the rest regenerate.
        for(int i = 1; i < wonPrizes.Count; i++)
        {
            if(wonPrizes[i] == 1)
            {
                var area = targetAreaList.Find(x => x.Index == i);
                RemoveArea(area);
            }
        }

        int ringCount = targetAreaList.Count;
        // Time 3 with 3 rings gives 1 second per ring; the loop starts at the outermost ring, with
        // delays 0, 0.2 and 0.4 under the default additive.
        float singleRingAnimDuration = time / ringCount;

        for(int i = 0; i < ringCount; i++)
        {
            float delay = animationDelayAdditive * i;
            int ringListIndex = ringCount - i - 1;
            // The innermost ring gets null, so it starts from config 0's inner radius.
            var precedingArea = ringListIndex - 1 < 0 ? null : targetAreaList[ringListIndex-1];
            var area = targetAreaList[ringListIndex];
            area.AnimateRingGeneration(singleRingAnimDuration, delay, precedingArea);
        }
    }

    public IEnumerator AnimateScale(float time, Vector3 newScale)
    {
        float t = 0;
        float currTime = 0f;
        while(t < 1f)
        {
            t = currTime / time;
            // Lerping from the current scale each frame eases the motion out; Vector3.Lerp clamps
            // t, so the frame with t at 1 lands exactly on newScale.
            transform.localScale = Vector3.Lerp(transform.localScale, newScale, t);
            currTime += Time.deltaTime;
            yield return null;
        }
    }

    public void SetAreaInnerRadius(int areaIndex, float value)
    {
        LuckyShotTargetArea area = targetAreaList[areaIndex];
        area.InnerRadius = value;
        // A ring's inner edge is also the outer edge of the ring before it in the list, so both
        // move together; SetAreaOuterRadius does the same for the next ring.
        if(areaIndex > 0)
        {
            LuckyShotTargetArea additionalArea = targetAreaList[areaIndex - 1];
            additionalArea.OuterRadius = value;
        }
    }

    public void SetAreaOuterRadius(int areaIndex, float value)
    {
        LuckyShotTargetArea area = targetAreaList[areaIndex];
        area.OuterRadius = value;
        if(areaIndex < targetAreaList.Count - 1)
        {
            LuckyShotTargetArea additionalArea = targetAreaList[areaIndex + 1];
            additionalArea.InnerRadius = value;
        }
    }

		private IEnumerator AnimateRingHidingCoroutine(LuckyShotTargetArea area, float time)
    {
        GameAudioManager.Instance.PlaySound("lucky_circle_vanishes");

        float t = 0f;
        float currTime = 0f;
        while(t < 1f)
        {
            t = currTime / time;
            // Lerping from the live outer radius closes the ring faster each frame, and shrinking
            // its outer edge also pulls the next ring's inner edge in.
            float outerRadius = Mathf.Lerp(area.OuterRadius, area.InnerRadius, t);
            SetAreaOuterRadius(targetAreaList.IndexOf(area), outerRadius);

            // Stops once the ring has almost no width, or for the ring with Index 1 once it
            // reaches innerRingResizeLimit, then hides and unlists it.
            if(area.OuterRadius < area.InnerRadius + 0.001f)
                break;

            if(area.Index == 1 && area.OuterRadius <= innerRingResizeLimit)
                break;

            currTime += Time.deltaTime;
            yield return null;
        }
        RemoveArea(area);
    }

    public void RemoveArea(LuckyShotTargetArea area)
    {
        // Hides the ring's renderers and premium loop; leaving the list drops it from hit tests
        // and animations.
        area.Setup(false);
        targetAreaList.Remove(area);
    }

    public int IndexOf(LuckyShotTargetArea area)
    {
        // Returns the 1-based Index, not the list position, which shifts as rings are removed.
        return area.Index;
    }

    public void SetupPremiumParticles(bool enabled)
    {
        for(int i = 0; i < targetAreaList.Count; i++)
        {
            targetAreaList[i].SetupPremiumParticle(enabled);
        }
    }
}
