/*
 * Declares enter, update and exit hooks that a state implementer provides.
 */
using UnityEngine;

public interface IState
{
    void OnStateEnter();
    void OnStateUpdate();
    void OnStateExit();
}
