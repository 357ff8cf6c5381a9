/*
 * Steps Unity physics by hand at a fixed step from Update when automatic simulation is off, and
 * after each step rounds the player ball's velocity and position to three decimals. The ball
 * rigidbody is taken lazily from GameManager, and about once a second its position goes to the
 * diagnostics tool if one is present.
 */
using UnityEngine;
using System;
using Log;
using golf;

public class PhysicsManager : MonoBehaviour
{
    public static PhysicsManager Instance { get; private set; }

    public float TimeStep = 0.0166666f;
    public bool Autosimulate;

    private float timerAccumulator;
    private Rigidbody playerRb;
    private float debugTimer = 0;

	/// <summary>
	/// The first instance to wake stays as Instance; any later one destroys its own GameObject.
	/// </summary>
	void Awake()
	{
		//Destroy if an older instance of PhysicsManager already exist
    	if (Instance != null)
		{
		    Destroy(gameObject);
		    return;
		}

        Instance = this;
	}

	void Start()
	{
        Physics.autoSimulation = Autosimulate;
	}

    void Update()
    {
        // Reads the global Unity flag, so code elsewhere that turns auto simulation back on stops
        // this stepping.
        if (Physics.autoSimulation) return;

        if (GameManager.Instance && playerRb == null)
        {
            playerRb = GameManager.Instance.ThePlayer.BallRigidbody;
        }
            
        timerAccumulator += Time.deltaTime;

        // Steps until the accumulator goes negative, carrying a debt of up to one step into the
        // next frame: with 0 carried and a 0.02 s frame it steps twice and carries about -0.0133.
        while (timerAccumulator >= 0)
        {
            timerAccumulator = timerAccumulator - TimeStep;
            Physics.Simulate(TimeStep);

            if (playerRb != null)
            {
                // Snaps each component to a 0.001 grid, so 1.23456 becomes 1.235.
                float velocityX = (float)Math.Round(playerRb.velocity.x, 3);
                float velocityY = (float)Math.Round(playerRb.velocity.y, 3);
                float velocityZ = (float)Math.Round(playerRb.velocity.z, 3);

                float posX = (float)Math.Round(playerRb.transform.position.x, 3);
                float posY = (float)Math.Round(playerRb.transform.position.y, 3);
                float posZ = (float)Math.Round(playerRb.transform.position.z, 3);

                Vector3 nVelocity = new Vector3(velocityX, velocityY, velocityZ);
                Vector3 nPosition = new Vector3(posX, posY, posZ);

                playerRb.velocity = nVelocity;
                playerRb.transform.position = nPosition;
            }
        }

        if (debugTimer > 1)
        {
            if(UIPhysicsDiagnosticsTool.instance && playerRb != null)
                UIPhysicsDiagnosticsTool.instance.Log("HIT POINT: " + "\nX: " + playerRb.position.x + "\nY: " + playerRb.position.y + "\nZ: " + playerRb.position.z, Color.yellow);
            debugTimer = 0;
        }

        debugTimer += Time.deltaTime;
    }
}
