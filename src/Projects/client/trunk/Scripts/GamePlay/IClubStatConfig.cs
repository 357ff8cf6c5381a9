/*
 * Declares a read-only KeyCode binding that each club stat config exposes.
 */
using UnityEngine;

public interface IClubStatConfig
{
    KeyCode KeyBinding { get; }
}
