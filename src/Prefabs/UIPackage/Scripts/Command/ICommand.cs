/*
 * Declares a command object exposing a single parameterless Execute method.
 */
using UnityEngine;

public interface ICommand
{
    void Execute();
}
