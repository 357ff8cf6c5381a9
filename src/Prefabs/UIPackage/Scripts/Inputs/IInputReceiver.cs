/*
 * Declares input down, pressed and up callbacks, each receiving a Vector3 position.
 */
using UnityEngine;

public interface IInputReceiver 
{
    void OnInputDown(Vector3 position);
    void OnInputPressed(Vector3 position);
    void OnInputUp(Vector3 position);
}
