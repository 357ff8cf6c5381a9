// Stand-in for the lucky shot target prefab (its art and editor wiring): the rings and effects LuckyShotTarget looks up, built in code.
using UnityEngine;

/// <summary>
/// Builds the target as its prefab held it: a ring for each prize ring, from the inner one out, the effects played on
/// the ring the ball stops in, where the ball appears again and at the hole. Kept under an inactive holder, as a
/// prefab is out of the scene, for LuckyShotManager to copy onto the hole.
/// </summary>
public static class LuckyShotTargetPlaceholder
{
    private const int RingsCount = 3;

    public static LuckyShotTarget Build(Transform parent)
    {
        GameObject holder = new GameObject("LuckyShotTargetPrefab");
        holder.SetActive(false);
        holder.transform.SetParent(parent, false);

        GameObject root = new GameObject("LuckyShotTarget");
        root.transform.SetParent(holder.transform, false);
        for (int i = 1; i <= RingsCount; i++)
        {
            LuckyShotTargetArea area = UIPrefabsPlaceholder.Part<LuckyShotTargetArea>(root.transform, "Ring" + i);
            // the goal mesh's flash when the ball stops in the ring: up and back down
            UIPrefabsPlaceholder.Wire(area, "animCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
            UIPrefabsPlaceholder.Part<ParticleSystem>(root.transform, "Fx_BallOnTarget_" + i);
        }
        UIPrefabsPlaceholder.Part<ParticleSystem>(root.transform, "Fx_BallAppear");
        UIPrefabsPlaceholder.Part<ParticleSystem>(root.transform, "Fx_HoleParticles");

        // the editor's Reset wired the prefab's rings and effects by their names
        LuckyShotTarget target = root.AddComponent<LuckyShotTarget>();
        target.SendMessage("Reset");
        return target;
    }
}
