/*
 * Declares a single parameterless Sort method for implementers to provide.
 */
using UnityEngine;

public interface ISortable
{
    void Sort();
}
