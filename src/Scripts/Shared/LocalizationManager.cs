/*
 * Rate levels declared as None, LowRate, MedRate, HighRate, Always, so their underlying values run
 * from 0 to 4.
 */
using UnityEngine;

public enum Rate
{
    None,
    LowRate,
    MedRate,
    HighRate,
    Always
}
