/*
 * One ring of the target. Init zeroes both radii, stores its disc config and 1-based Index, and
 * tints the ring and light materials; AnimateRingGeneration later grows it to the configured size
 * after a delay. InnerRadius and OuterRadius live in the x scale of two joint transforms, and
 * setting the outer radius also resizes the outline, glow particles and volumetric light. Play
 * runs the goal flash, and Setup shows or hides all four renderers together with the premium loop.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;

public class LuckyShotTargetArea : MonoBehaviour 
{
    // Referenced Transform objects for scaling ring meshes
    [Header("Ring Joints")]
    [SerializeField] Transform innerRing;
    [SerializeField] Transform outerRing;
    [SerializeField] Transform outlineRing;

    // Color properties of Ring Mesh
    [Header("Coloring")] 
    [SerializeField] Renderer skinnedMeshRenderer;
    /// <summary>
    /// Colour property read and written on the ring, goal and light materials.
    /// </summary>
    string tintColorPropertyName = "_TintColor";

    // Color and position of Outlining Mesh
    [Header("Outline")]
    [SerializeField] Renderer outlineRingRenderer;
    string outlineSizePropertyName = "outsize";
    /// <summary>
    /// Outline width at radius 1; the outer-radius setter divides it by the radius.
    /// </summary>
    [SerializeField] float outlineSizeOriginalValue = 0.025f;

    // Particle system for the particles that rain on Target Area
    [Header("Anims")]
    [SerializeField] ParticleSystem particleSystem;
    [SerializeField] ParticleSystem particlePremiumLoop;

    // Color and Localscale of Volumetric Light Effect
    [SerializeField] Renderer volumetricLightRenderer;
    [SerializeField] float volumetricLightScaling = 30f;

    // Color and Mesh of Animation when Ball Passes Through The Area
    [SerializeField] Renderer goalRenderer;

    // Scaling and Alpha Animation of Goal Mesh
    [SerializeField] AnimationCurve animCurve;
    [SerializeField] float animOnPrizeTakenTime = 3f;

    LuckyShotConfigHandler.LuckyShotDiscConfig data;

    /// <summary>
    /// Editor reset callback filling references from children by name; the light cylinder sits
    /// under the parent and is matched by this object's name with "Ring" removed.
    /// </summary>
    void Reset()
    {
        innerRing = GetComponentsInChildren<Transform>(true).First(x => x.name == "RingJoint_In");
        outerRing = GetComponentsInChildren<Transform>(true).First(x => x.name == "RingJoint_Out");

        outlineRing = GetComponentsInChildren<Transform>(true).First(x => x.name == "RingOutline");
        outlineRingRenderer = outlineRing.GetComponent<Renderer>();

        skinnedMeshRenderer         = GetComponentsInChildren<SkinnedMeshRenderer>(true).First(x => x.name == "Ring_Mesh");
        particleSystem              = GetComponentsInChildren<ParticleSystem>(true).First(x => x.name.Contains("Fx_TargetGlow"));
        particlePremiumLoop         = GetComponentsInChildren<ParticleSystem>(true).First(x => x.name.Contains("Fx_PremiumLoop"));
        volumetricLightRenderer     = transform.parent.GetComponentsInChildren<Renderer>(true).First(x => x.name.Contains("LightCylinder_" + name.Replace("Ring", string.Empty)));
        goalRenderer                = GetComponentsInChildren<Renderer>(true).First(x => x.name.Contains("GoalFx_Mesh"));
    }

    public void Init(LuckyShotConfigHandler.LuckyShotDiscConfig data, int areaIndex)
    {
        particleSystem.gameObject.SetActive(true);
        particleSystem.Stop();
        particlePremiumLoop.gameObject.SetActive(true);
        particlePremiumLoop.Stop();

        // Zero radii keep the ring collapsed until its generation animation runs.
        InnerRadius = 0f;
        OuterRadius = 0f;
        this.data = data;
        Index = areaIndex;
        // Renderer.material gives this renderer its own material instance, so each ring keeps its
        // own tint.
        skinnedMeshRenderer.material.SetColor(tintColorPropertyName, this.data.DiscColor);
        volumetricLightRenderer.material.SetColor(tintColorPropertyName, this.data.DiscColor);
    }

    public void Play()
    {
        particleSystem.Play();
        StartCoroutine(AnimateOnPrizeTaken(animOnPrizeTakenTime));
    }

    private IEnumerator AnimateOnPrizeTaken(float time)
    {
        goalRenderer.gameObject.SetActive(true);
        float t = 0;
        float currTime = 0f;
        Color goalOriginalColor = goalRenderer.material.GetColor(tintColorPropertyName);
        float lightOriginalScaleY = volumetricLightRenderer.transform.localScale.y;
        Color lightOriginalColor = volumetricLightRenderer.material.GetColor(tintColorPropertyName);
        while(t < 1f)
        {
            t = currTime / time;
            float evaluation = animCurve.Evaluate(t);
            
            // Clamping keeps the alpha between the mesh's starting alpha and 1, so curve values
            // below that starting alpha leave it unchanged.
            float newGoalAlpha = Mathf.Clamp(evaluation, goalOriginalColor.a, 1f);
            goalRenderer.material.SetColor(tintColorPropertyName, new Color(goalOriginalColor.r,
                                                                             goalOriginalColor.g,
                                                                             goalOriginalColor.b,
                                                                             newGoalAlpha));
            
            // Mathf.Lerp clamps, so the light stretches from its starting height toward
            // volumetricLightScaling as the curve goes from 0 to 1.
            float y = Mathf.Lerp(lightOriginalScaleY, volumetricLightScaling, evaluation);
            volumetricLightRenderer.transform.localScale = new Vector3(volumetricLightRenderer.transform.localScale.x,
                                                                       y,
                                                                       volumetricLightRenderer.transform.localScale.z);
            float newLightAlpha = Mathf.Clamp(evaluation, lightOriginalColor.a, 1f);
            volumetricLightRenderer.material.SetColor(tintColorPropertyName, new Color(lightOriginalColor.r,
                                                                             lightOriginalColor.g,
                                                                             lightOriginalColor.b,
                                                                             newLightAlpha));
            

            currTime += Time.deltaTime;
            yield return null;
        }
        // The goal mesh is hidden after the flash; the light keeps its last scale and alpha.
        goalRenderer.gameObject.SetActive(false);
    }

    public void Setup(bool enabled)
    {
        goalRenderer.enabled = enabled;
        outlineRingRenderer.enabled = enabled;
        skinnedMeshRenderer.enabled = enabled;
        volumetricLightRenderer.enabled = enabled;

        SetupPremiumParticle(enabled);
    }

    public void SetupPremiumParticle(bool enabled)
    {
        if(enabled)
        {
            // The premium loop only plays while no free shot is available.
            if(!LuckyShotManager.Instance.IsFreeShotAvailable)
                particlePremiumLoop.Play();
        }
        else
        {
            particlePremiumLoop.Stop();
        }
    }

    public void AnimateRingGeneration(float time, float delay, LuckyShotTargetArea precedingArea)
    {
        StartCoroutine(DelayedAnimateRingGeneration(time, delay, precedingArea));
    }

    private IEnumerator DelayedAnimateRingGeneration(float time, float delay, LuckyShotTargetArea precedingArea)
    {
        // The delay staggers the rings; LuckyShotTarget.Animate gives outer rings shorter delays.
        yield return new WaitForSeconds(delay);

        GameAudioManager.Instance.PlaySound("lucky_circles");

        Setup(true);    
        // The innermost ring starts at config 0's inner radius; any other starts at its preceding
        // ring's configured outer radius, so the rings meet edge to edge.
        if(precedingArea == null)
        {
            var precedingData = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotDiscConfig(0);
            InnerRadius = precedingData.DiscInnerRadius;
        }
        else
        {
            var precedingData = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotDiscConfig(precedingArea.Index - 1);
            InnerRadius = precedingData.DiscOuterRadius;
        }

        float t = 0;
        float currTime = 0f;
        while(t < 1f)
        {
            t = currTime / time;
            // Lerping from the current radius eases the growth out; the assignment after the loop
            // snaps to the configured value.
            OuterRadius = Mathf.Lerp(OuterRadius, data.DiscOuterRadius, t);
            
            currTime += Time.deltaTime;
            yield return null;
        }
        OuterRadius = data.DiscOuterRadius;
    }

    #region Scaling Radius Methods

    public float InnerRadius
    {
        get
        {
            // The x scale stands for the radius; y stays 1 so the ring keeps its height.
            return innerRing.transform.localScale.x;
        }
        set
        {
            innerRing.transform.localScale = new Vector3(value, 1f, value);
        }
    }

    public float OuterRadius
    {
        get
        {
            return outerRing.transform.localScale.x;
        }
        set
        {
            Vector3 vector = new Vector3(value, 1f, value);
            outerRing.transform.localScale = vector;
            // The outline's scale doubles the radius while its shader width shrinks in proportion:
            // radius 2 gives 0.025 / 2 = 0.0125 with the default.
            outlineRing.transform.localScale = Vector3.one * value * 2;
            outlineRingRenderer.material.SetFloat(outlineSizePropertyName, outlineSizeOriginalValue / value);
            particleSystem.transform.localScale = Vector3.one * value;
            // The volumetric light shares the ring's scale vector, overwriting any height
            // AnimateOnPrizeTaken left.
            volumetricLightRenderer.transform.localScale = vector;
        }
    }

    /// <summary>
    /// 1-based position in the original list, set by Init.
    /// </summary>
    public int Index { get; private set; }

    #endregion
}
