/*
 * Makes a set of mesh renderers see-through while something covers the camera's view and restores
 * them afterwards. Two modes can be combined: swapping in copies of TransparentMaterial entries,
 * and fading a colour property's alpha frame by frame with one coroutine per renderer.
 * hasCoverredSet makes OnTargetBeeinCovered and OnTargetBeeinView act only when the state changes.
 * Start must run first, because it sizes the coroutine array and copies the original materials
 * used for restoring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraCoverObject : MonoBehaviour
{
    public bool changeMaterial = false;
    public List<MeshRenderer> Renderers;
    /// <summary>
    /// Matched to Renderers by index, so it needs at least as many entries whenever changeMaterial
    /// is on.
    /// </summary>
    public List<Material> TransparentMaterial;
    [HideInInspector]
    public bool IsCovering;
    /// <summary>
    /// Copies of each renderer's starting material made in Start and used to restore it on view.
    /// </summary>
    Material[] originalMaterials;
    public bool LerpTransparentLikeDiablo = false;
    /// <summary>
    /// Shader colour property that the fades read and write; only its alpha changes.
    /// </summary>
    public string LerpFieldName = "_color";
    public float MinAlpha = 0;
    public float MaxAlpha = 1;
    public float FadeSpeed = 1;
    /// <summary>
    /// One running fade per renderer; starting a new fade stops the previous one, so two fades
    /// never compete over the alpha.
    /// </summary>
    Coroutine[] fadeTransparencyCoroutine;

    bool hasCoverredSet = false;

    void Start()
    {
        if (Renderers != null)
        {
            originalMaterials = new Material[Renderers.Count];
            fadeTransparencyCoroutine = new Coroutine[Renderers.Count];
            for (int i = 0; i < Renderers.Count; i++)
            {
                if (Renderers[i] != null)
                {
                    // Instantiate keeps a separate copy, so later edits to the live material don't
                    // alter what gets restored.
                    originalMaterials[i] = Instantiate(Renderers[i].material);

                }
            }
        }

    }

    public void OnTargetBeeinCovered()
    {
        if (!hasCoverredSet)
        {
            if (changeMaterial)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    // Each renderer gets a fresh copy of the transparent material at its own
                    // index.
                    Renderers[i].material = Instantiate(TransparentMaterial[i]);
                }
            }
            if (LerpTransparentLikeDiablo)
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    if (fadeTransparencyCoroutine[i] != null)
                    {
                        StopCoroutine(fadeTransparencyCoroutine[i]);
                    }
                    fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyZero(Renderers[i]));
                }
            }
            hasCoverredSet = true;
        }
    }
    public void OnTargetBeeinView()
    {
        if (hasCoverredSet)
        {
            // Inactive objects can't start coroutines, so the restore is skipped and
            // hasCoverredSet stays true, which lets the next view call try again.
            if (gameObject.activeInHierarchy)
            {
                // With fading on, the original material is put back at the end of the fade-in
                // instead.
                if (changeMaterial && !LerpTransparentLikeDiablo)
                {
                    for (int i = 0; i < Renderers.Count; i++)
                    {
                        Renderers[i].material = Instantiate(originalMaterials[i]);
                    }
                }
                if (LerpTransparentLikeDiablo)
                {
                    for (int i = 0; i < Renderers.Count; i++)
                    {
                        if (fadeTransparencyCoroutine[i] != null)
                        {
                            StopCoroutine(fadeTransparencyCoroutine[i]);
                        }
                        fadeTransparencyCoroutine[i] = StartCoroutine(LerpTransparencyOne(Renderers[i], i));
                    }
                }
                hasCoverredSet = false;
            }
        }
    }

    IEnumerator LerpTransparencyZero(MeshRenderer Rend)
    {
        Color originalFadeColor = Rend.material.GetColor(LerpFieldName);
        float alpha = originalFadeColor.a;
        // Steps alpha down by 0.05 × FadeSpeed per frame; with FadeSpeed 1 and a starting alpha of
        // 1, reaching MinAlpha 0 takes about 20 frames.
        while (alpha > MinAlpha)
        {
            Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
            alpha -= 0.05f * FadeSpeed;
            yield return new WaitForEndOfFrame();
        }
        // The final write sets exactly MinAlpha, because the steps can overshoot it.
        Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MinAlpha));
    }

    IEnumerator LerpTransparencyOne(MeshRenderer Rend, int index = 0)
    {
        Color originalFadeColor = Rend.material.GetColor(LerpFieldName);
        float alpha = originalFadeColor.a;
        // Steps upward toward MaxAlpha in the same way, e.g. from alpha 0.2 with FadeSpeed 2 each
        // frame adds 0.1, taking about eight frames to reach 1.
        while (alpha < MaxAlpha)
        {
            Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, alpha));
            alpha += 0.05f * FadeSpeed;
            yield return new WaitForEndOfFrame();
        }
        Rend.material.SetColor(LerpFieldName, new Color(originalFadeColor.r, originalFadeColor.g, originalFadeColor.b, MaxAlpha));
        if (changeMaterial)
        {
            // Puts back the stored original instance itself rather than a fresh copy.
            Rend.material = originalMaterials[index];
        }
    }



}
