// Stand-in for the bots' brain assets (ScriptableObjects the editor made): one brain for each bot level, with the asset's defaults.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the MonkeyBrainList the scene's DatabaseHandler held: a brain for each level, seeing the course's walls
/// (the Environment layer) and not the triggers, keeping records from one under par.
/// </summary>
public static class MonkeyBrainsPlaceholder
{
    public static MonkeyBrainList Build()
    {
        List<MonkeyBrain> brains = new List<MonkeyBrain>();
        foreach (golf.ownership_info.level_type type in Enum.GetValues(typeof(golf.ownership_info.level_type)))
        {
            MonkeyBrain brain = ScriptableObject.CreateInstance<MonkeyBrain>();
            brain.name = "MonkeyBrain_" + type;
            brain.Type = type;
            brain.LayerMask = LayerMask.GetMask("Environment");
            brain.QueryTriggerInteraction = QueryTriggerInteraction.Ignore;
            // the placeholder holes are a straight few metres: a hole in one is a fair record
            brain.PAR_Minus = -1;
            brains.Add(brain);
        }

        MonkeyBrainList list = ScriptableObject.CreateInstance<MonkeyBrainList>();
        UIPrefabsPlaceholder.Wire(list, "resources", brains);
        return list;
    }
}
