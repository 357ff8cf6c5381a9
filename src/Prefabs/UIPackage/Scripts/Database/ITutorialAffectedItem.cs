/// <summary>
/// Item that reacts to tutorial state. Items are grouped by the id that GetGroupId returns.
/// </summary>
public interface ITutorialAffectedItem
{
	//can always be called statically, preferably only once
	int GetGroupId();
	//can always be called statically
	void OnTutorialSessionStart();
    //allows pending check instances to skip
    bool IsAlive();
	//is invoked initially but only once globally
	void OnTutorialStateChanged(bool gfxLocked, bool usable, int tutorialState, int tutorialStep);
	//is revoked only when the tutorials sessions force-ends externally
	void OnTutorialsEnded();
}
