using System;

/// <summary>
/// Flag-type set which determines what kind from the character filter criteria
/// will be applied on a specific query
/// </summary>
[Flags]
public enum CharacterFilterFlag
{
    /// <summary>
    /// Bit flags: All is 3, combining Ball (1) and Club (2). None (0) means no criteria.
    /// </summary>
    None = 0, Ball = 1 << 0, Club = 1 << 1, All = Ball | Club
}
