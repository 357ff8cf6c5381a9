using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class MatchTests
{
    readonly ITestOutputHelper output;

    public MatchTests(ITestOutputHelper output)
    {
        this.output = output;
    }

    static Button HandlerButton(Component owner, string handler)
    {
        return owner.GetComponentsInChildren<Button>().First(b => b.name == handler);
    }

    // From the main menu: classic, the first tier's play button, then the matchmaking page until the countdown is over
    static void PlayAlone(GameRun run)
    {
        Environment.SetEnvironmentVariable("GOLF_SERVER_MATCH_WAIT", "0.1");
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        HandlerButton(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard").Press();
        UITierItem tier = UIManager.Instance.Get<UITiersPage>().GetComponentsInChildren<UITierItem>().First(t => t.BtnsEnabled);
        HandlerButton(tier, "Signal_OnBtTierRelease").Press();
        Assert.True(run.Until(() => GameManager.Instance.IsPlaying() && !GameManager.Instance.IsInCountDown));
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        Input.mousePosition = from;
        Input.SetMouseButton(0, true);
        Engine.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = Vector3.Lerp(from, to, i / 10f);
            Engine.Frame();
        }
        Input.SetMouseButton(0, false);
        Engine.Frame();
        Engine.Frame();
        Engine.Frame();
    }

    [Fact]
    public void Diag()
    {
        using (GameRun run = new GameRun())
        {
            PlayAlone(run);
            GolfPlayer me = GameManager.Instance.ThePlayer;
            Camera cam = Manager<CameraManager>.Instance.MainCamera;
            output.WriteLine("ball " + me.BallRigidbody.position + " screen " + cam.WorldToScreenPoint(me.BallRigidbody.position) + " cam " + cam.transform.position + " fwd " + cam.transform.forward);
            foreach (GolfPlayer p in GameManager.Instance.GetPlayers())
            {
                output.WriteLine("opp " + p.ID + " bot " + p.IsBot() + " ball " + p.BallRigidbody.position);
            }
            output.WriteLine("cam local " + cam.transform.localPosition + " " + cam.transform.localRotation.eulerAngles + " parent " + cam.transform.parent.name + " " + cam.transform.parent.rotation.eulerAngles + " main " + (Camera.main == cam));
            Drag(new Vector3(375, 667), new Vector3(375, 517));
            output.WriteLine("after drag v " + me.BallRigidbody.velocity + " shots " + me.ShotsCount);
            for (int i = 0; i < 20; i++) { run.Until(() => false, 0.1f); output.WriteLine("ball " + me.BallRigidbody.position + " v " + me.BallRigidbody.velocity + " kin " + me.BallRigidbody.isKinematic + " inhole " + me.IsInHole); }
            output.WriteLine("ball " + me.BallRigidbody.position + " screen " + cam.WorldToScreenPoint(me.BallRigidbody.position) + " cam " + cam.transform.position + " fwd " + cam.transform.forward);
            foreach (GolfPlayer p in GameManager.Instance.GetPlayers())
            {
                output.WriteLine("opp " + p.ID + " bot " + p.IsBot() + " ball " + p.BallRigidbody.position);
            }
        }
    }
}
