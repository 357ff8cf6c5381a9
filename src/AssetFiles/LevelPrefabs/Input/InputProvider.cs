/*
 * Dispatches one pointer's down, pressed and up events each frame to registered IInputReceivers,
 * calling them in registration order through a strategy object. Awake keeps the first instance and
 * creates the touch strategy; the mouse strategy is defined but Awake does not select it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class InputProvider : MonoBehaviour
{
	public static InputProvider Instance { get; private set; }

	#region Monobehaviour methods
	private void Awake()
	{
		if (Instance != null)
		{
			// Destroys the duplicate's whole GameObject, not just this component.
			Destroy(gameObject);
			return;
		}

		Instance = this;

		strategy = new InputProviderStrategyTouch(this);
	}

	private void Update()
	{
		strategy.Execute();
	}
	#endregion

	#region Public Members

	/// <summary>
	/// A receiver already in the list is not added again.
	/// </summary>
	public void AddReceiver(IInputReceiver receiver)
	{
		if (!receivers.Contains(receiver))
		{
			receivers.Add(receiver);
		}
	}

	public void RemoveReceiver(IInputReceiver receiver)
	{
		receivers.Remove(receiver);
	}
	#endregion

	#region Private Members
	private class InputProviderStrategyMouse : InputProvider.IInputProviderStrategy, ICommand
    {
		private InputProvider owner;
		public InputProviderStrategyMouse(InputProvider owner)
		{
			this.owner = owner;
		}

		void ICommand.Execute()
		{
			// On the frame the button goes down, both Down and Pressed are sent, because
			// GetMouseButton is already true.
			if (Input.GetMouseButtonDown(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++)
				{
					owner.receivers[i].OnInputDown(Input.mousePosition);
				}
			}

			if (Input.GetMouseButton(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++)
				{
					owner.receivers[i].OnInputPressed(Input.mousePosition);
				}
			}

			if (Input.GetMouseButtonUp(0))
			{
				for (int i = 0; i < owner.receivers.Count; i++)
				{
					owner.receivers[i].OnInputUp(Input.mousePosition);
				}
			}
		}
	}

	private class InputProviderStrategyTouch : InputProvider.IInputProviderStrategy, ICommand
    {
		private InputProvider owner;
		public InputProviderStrategyTouch(InputProvider owner)
		{
			this.owner = owner;
		}

		void ICommand.Execute()
		{
			// Only the first touch is read. The phases are exclusive, so Began sends no Pressed,
			// Stationary counts as pressed, and Canceled sends nothing.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				if (touch.phase == TouchPhase.Began)
				{
					for (int i = 0; i < owner.receivers.Count; i++)
					{
						owner.receivers[i].OnInputDown(touch.position);
					}
				}
				if (touch.phase == TouchPhase.Ended)
				{
					for (int i = 0; i < owner.receivers.Count; i++)
					{
						owner.receivers[i].OnInputUp(touch.position);
					}
				}
				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					for (int i = 0; i < owner.receivers.Count; i++)
					{
						owner.receivers[i].OnInputPressed(touch.position);
					}
				}
			}
		}
	}
	#endregion

	private InputProvider.IInputProviderStrategy strategy;
	private List<IInputReceiver> receivers = new List<IInputReceiver>();
}
