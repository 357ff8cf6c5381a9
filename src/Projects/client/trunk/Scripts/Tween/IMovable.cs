using UnityEngine;

/// <summary>
/// Possible movable component
/// </summary>
public interface IMovable
{
    /// <summary>
    /// Setup the initial values before subscribing and running
    /// </summary>
    void Initialize();
    /// <summary>
    /// Subscribe the to an event trigger
    /// </summary>
    void Subscribe();
    /// <summary>
    /// Unsubscribe the movable component from an event trigger
    /// </summary>
    void UnSubscribe();
    /// <summary>
    /// Move the object into a specific position, overtime
    /// </summary>
    void Move(float time);
    /// <summary>
    /// Play the moving object
    /// </summary>
    void Play();
    /// <summary>
    /// Pause the moving object
    /// </summary>
    void Pause();
}
