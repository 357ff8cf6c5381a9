/*
 * Plain data holder for ambient, reflection, skybox and fog settings; AmbColors is created with
 * four entries.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LightingSettings {
	public Color[] AmbColors = new Color[4];
	public AmbientMode AmbMode;
	public float AmbIntencity;
	public SphericalHarmonicsL2 AmbProbe;
	public DefaultReflectionMode RefMode;
	public Cubemap CustomRef;
	public float ReflectIntencity;
	public Material SkyBoxMat;
	public bool Fog;
}
