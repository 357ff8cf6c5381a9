using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

// A match from the main menu: alone (a bot takes the empty seat) or against a raw client to the same server playing the opponent's side.
public class MatchTests
{
    const int Tier = 1;

    // The opponent: a second client to the server, logged in as a guest, sending and reading the match messages by hand
    sealed class Opponent
    {
        readonly NetworkManager net = new NetworkManager();
        readonly List<golf.req> received = new List<golf.req>();
        public uint Id;

        public Opponent(GameRun run)
        {
            bool connected = false;
            net.RegisterToEvent(NetworkManager.EventType.ConnectionSuccess, (s, e) => connected = true);
            foreach (golf.req.type_enum type in new[] { golf.req.type_enum.SESSION_STATE, golf.req.type_enum.game_starting, golf.req.type_enum.SHOT_TAKEN, golf.req.type_enum.STOP_MOVING, golf.req.type_enum.QUIT_GAME, golf.req.type_enum.minimize_game })
            {
                net.RegisterToEventByType(NetworkManager.EventType.Message, type, (s, e) => received.Add(e.response));
            }
            net.InitializeConnection(NetworkManager.ConnectionType.Tcp, run.Port, "localhost", true);
            Assert.True(run.Until(() => connected));
            Send(new golf.req { type = golf.req.type_enum.CREATE_SESSION, create_session_data = new golf.create_session { realm = golf.create_session.realm_enum.FREETOPLAY, authentication_token = "" } });
            Assert.True(run.Until(() => Last(golf.req.type_enum.SESSION_STATE) != null));
        }

        public void Send(golf.req request)
        {
            net.SendRequest(NetworkManager.ConnectionType.Tcp, request);
        }

        public golf.req Last(golf.req.type_enum type)
        {
            return received.LastOrDefault(r => r.type == type);
        }

        // Queues on the tier; once matched, its holes are "loaded" at once
        public void Play(GameRun run)
        {
            Send(new golf.req { type = golf.req.type_enum.REQUEST_MATCH, request_match_data = new golf.request_match { tier_id = Tier, opponent_id = string.Empty } });
            Assert.True(run.Until(() => Last(golf.req.type_enum.game_starting) != null));
            Id = Last(golf.req.type_enum.game_starting).game_starting_data.player_match_id;
            Send(new golf.req { type = golf.req.type_enum.FIELD_READY });
        }

        public void Close()
        {
            net.CloseConnections();
        }
    }

    // From the main menu: classic, the first tier's play button (the matchmaking page asks for the match)
    static void Queue(GameRun run)
    {
        Environment.SetEnvironmentVariable("GOLF_SERVER_MATCH_WAIT", "0.2");
        Environment.SetEnvironmentVariable("GOLF_SERVER_NEXT_HOLE_DELAY", "0.1");
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        HandlerButton(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard").Press();
        UITierItem tier = UIManager.Instance.Get<UITiersPage>().GetComponentsInChildren<UITierItem>().First(t => t.BtnsEnabled);
        HandlerButton(tier, "Signal_OnBtTierRelease").Press();
        Assert.True(UIManager.Instance.IsActiveInScene<UIMatchmaking>());
    }

    // Queued, until the countdown is over
    static void FindMatch(GameRun run, Opponent opponent = null)
    {
        Queue(run);
        if (opponent != null)
        {
            opponent.Play(run);
        }
        Assert.True(run.Until(() => GameManager.Instance.IsPlaying() && !GameManager.Instance.IsInCountDown && GameManager.Instance.ThePlayer.CanShoot()));
    }

    // The player's drag from the ball (where the camera shows it) away from the aim point, as the host's drag does; the ball goes
    static void Drag(GameRun run, Vector3 aim, float pixels)
    {
        Aim(aim, pixels);
        Assert.True(run.Until(() => GameManager.Instance.ThePlayer.IsMoving()));
    }

    static void Aim(Vector3 aim, float pixels)
    {
        Camera cam = Manager<CameraManager>.Instance.MainCamera;
        Vector3 ball = GameManager.Instance.ThePlayer.BallRigidbody.position;
        Vector3 from = cam.WorldToScreenPoint(ball);
        Vector3 toward = cam.WorldToScreenPoint(ball + (aim - ball).normalized * 0.3f) - from;
        Vector3 to = from - new Vector3(toward.x, toward.y, 0f).normalized * pixels;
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
    }

    static Vector3 Cup
    {
        get { return GameManager.Instance.ThePlayer.CurrentHole.GetHolePos(); }
    }

    [Fact]
    public void DragOnTheBallShootsItThenItStopsAndTheOpponentHearsBoth()
    {
        using (GameRun run = new GameRun())
        {
            Opponent opponent = new Opponent(run);
            FindMatch(run, opponent);
            GolfPlayer me = GameManager.Instance.ThePlayer;
            Vector3 tee = me.BallRigidbody.position;
            // a device that writes numbers with a decimal comma; the match messages keep the dot
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");

            Drag(run, Cup, 90f);

            Vector3 velocity = me.BallRigidbody.velocity;
            Assert.True(Vector3.Angle(velocity, Cup - tee) < 5f);
            Assert.Equal(1, me.ShotsCount);
            Assert.True(run.Until(() => opponent.Last(golf.req.type_enum.STOP_MOVING) != null));
            golf.shot_taken shot = opponent.Last(golf.req.type_enum.SHOT_TAKEN).shot_taken_data;
            Assert.Equal(me.ID, shot.match_id);
            Assert.True(Vector3.Angle(velocity, new Vector3((float)shot.velocity.x, (float)shot.velocity.y, (float)shot.velocity.z)) < 1f);
            Assert.False(me.IsMoving());
            Assert.True(me.BallRigidbody.isKinematic);
            Assert.InRange(Vector3.Distance(me.BallRigidbody.position, tee), 0.3f, 4f);
            Assert.Equal(me.ID, opponent.Last(golf.req.type_enum.STOP_MOVING).stop_moving_data.match_id);
            Vector3 stop = me.BallRigidbody.position;
            Assert.Equal(string.Join("_", new[] { stop.x, stop.y, stop.z }.Select(v => v.ToString("F2", CultureInfo.InvariantCulture))), opponent.Last(golf.req.type_enum.STOP_MOVING).stop_moving_data.position);

            GolfPlayer other = GameManager.Instance.GetPlayerById(opponent.Id);
            opponent.Send(new golf.req { type = golf.req.type_enum.STOP_MOVING, stop_moving_data = new golf.stop_moving { match_id = opponent.Id, position = "1.50_0.00_2.25" } });
            Assert.True(run.Until(() => other.BallRigidbody.position == new Vector3(1.5f, 0f, 2.25f)));
            CultureInfo.CurrentCulture = culture;
            opponent.Close();
        }
    }

    [Fact]
    public void AFullPowerShotOffTheCourseLandsOutOfCourseAndTheBallComesBackToWhereItWasShotFrom()
    {
        using (GameRun run = new GameRun())
        {
            FindMatch(run);
            GolfPlayer me = GameManager.Instance.ThePlayer;
            Vector3 tee = me.BallRigidbody.position;

            Drag(run, tee + Vector3.Cross(Vector3.up, Cup - tee), 300f);

            Assert.True(run.Until(() => me.IsRespawning));
            Assert.True(run.Until(() => !me.IsRespawning && me.CanShoot()));
            Assert.True(Vector3.Distance(me.BallRigidbody.position, tee) < 0.1f);
        }
    }

    [Fact]
    public void OpponentsShotIsReplayedAndHolingOutFirstPutsThePlayerAhead()
    {
        using (GameRun run = new GameRun())
        {
            Opponent opponent = new Opponent(run);
            FindMatch(run, opponent);
            GolfPlayer me = GameManager.Instance.ThePlayer;
            GolfPlayer other = GameManager.Instance.GetPlayerById(opponent.Id);
            Vector3 from = other.BallRigidbody.position;
            Assert.Equal(2, me.CurrentRank);

            opponent.Send(new golf.req
            {
                type = golf.req.type_enum.SHOT_TAKEN,
                shot_taken_data = new golf.shot_taken { match_id = opponent.Id, position = new golf.vector { x = from.x, y = from.y, z = from.z }, velocity = new golf.vector { z = 2 } }
            });
            Assert.True(run.Until(() => other.BallRigidbody.position.z > from.z + 0.2f));

            Drag(run, Cup, 125f);
            Assert.True(run.Until(() => me.IsInHole && me.CurrentRank == 1 && other.CurrentRank == 2));
            Assert.Equal("1", UIManager.Instance.Get<UIIngame>().playerScoreClassic.GetComponentsInChildren<Text>()[0].text);
            opponent.Close();
        }
    }

    [Fact]
    public void SlidingTurnsTheCameraAShotTurnsItBackAlongThePathAndAfterTheHoleItRisesAbove()
    {
        using (GameRun run = new GameRun())
        {
            FindMatch(run);
            Environment.SetEnvironmentVariable("GOLF_SERVER_NEXT_HOLE_DELAY", "3");
            CameraManager cameras = Manager<CameraManager>.Instance;
            float yaw = cameras.CameraContainer.eulerAngles.y;

            // a finger away from the ball slides across the screen
            Input.mousePosition = new Vector3(100f, 300f);
            Input.SetMouseButton(0, true);
            Engine.Frame();
            for (int i = 1; i <= 10; i++)
            {
                Input.mousePosition = new Vector3(100f + 50f * i, 300f);
                Engine.Frame();
            }
            Input.SetMouseButton(0, false);
            Engine.Frame();
            Assert.True(run.Until(() => Mathf.Abs(Mathf.DeltaAngle(yaw, cameras.CameraContainer.eulerAngles.y)) > 10f));
            Assert.False(GameManager.Instance.ThePlayer.IsMoving());

            // after the shot the camera turns back along the hole's path to the cup
            Drag(run, Cup, 150f);
            Assert.True(run.Until(() => Mathf.Abs(Mathf.DeltaAngle(yaw, cameras.CameraContainer.eulerAngles.y)) < 5f));
            Assert.True(run.Until(() => cameras.GetGameCameraState() == CameraManager.GameplaycameraState.Aereal && cameras.MainCamera.transform.localPosition.y > 4f));
        }
    }

    [Fact]
    public void HolingOutGoesToTheNextHoleAfterTheLastOneTheResultsShowTheXpLevelsUpTheGuestIsAskedToConnectFacebookAndTheTutorialStepIsKept()
    {
        // the guest is 10 xp short of level 2, where a won match asks it to connect Facebook
        using (GameRun run = GameRun.ReturningPlayer("token-1001", "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Level\":1,\"Xp\":140}"))
        {
            Opponent opponent = new Opponent(run);
            FindMatch(run, opponent);
            GolfPlayer me = GameManager.Instance.ThePlayer;
            int holes = StageManager.Instance.CurrentHolesCount;

            for (int hole = 0; hole < holes; hole++)
            {
                Assert.True(run.Until(() => me.HoleCounter == hole && me.CanShoot() && Vector3.Distance(Manager<CameraManager>.Instance.CameraContainer.position, me.BallRigidbody.position) < 0.1f));
                Assert.Same(StageManager.Instance.CurrentHoleById(hole), StageManager.Instance.CurrentHole);
                Drag(run, Cup, 125f);
                Assert.True(run.Until(() => me.IsInHole));
                // the opponent holes out in two shots: the player's one leads whichever hole-out reaches the server first
                for (int shot = 0; shot < 2; shot++)
                {
                    opponent.Send(new golf.req { type = golf.req.type_enum.SHOT_TAKEN, shot_taken_data = new golf.shot_taken { match_id = opponent.Id, position = new golf.vector(), velocity = new golf.vector() } });
                }
                opponent.Send(new golf.req { type = golf.req.type_enum.hole_completed, hole_completed_data = new golf.hole_completed { match_id = opponent.Id, hole_id = (uint)StageManager.Instance.CurrentHole.Id } });
            }

            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIRewardPage>() && (int)PlayerData.Instance.CurrenciesData.SoftCurrency == 1000 - 50 + 100 + 200));
            Assert.Equal(1, GameManager.Instance.LastMatchResults.PlayerRank);
            Assert.Equal(holes, GameManager.Instance.LastMatchResults.Ranks[0].score);
            UIRewardPage results = UIManager.Instance.Get<UIRewardPage>();
            Assert.StartsWith(me.PlayerDisplayName + " (", ((Text)UIPrefabsPlaceholder.Read(results.RewardInfo, "NicknameText")).text);
            Assert.Equal(holes.ToString(), ((Text)UIPrefabsPlaceholder.Read(results.RewardInfo, "PointsText")).text);
            Assert.StartsWith("100 ", ((Text)UIPrefabsPlaceholder.Read(results.PrizeItem, "tfDescr")).text);
            Assert.Contains(GolfGoliath.Instance.Posted, e => e.StartsWith("client_match user=" + PlayerData.Instance.Id + " ") && e.Contains("num_holes=" + holes + ",") && e.Contains("hole_" + holes + "_scored=True"));

            Assert.Equal(2, PlayerData.Instance.ActivityDetails.Level);
            Assert.Equal(10, PlayerData.Instance.ActivityDetails.Xp);
            results.Signal_OnContinueRelease();
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFacebookInviteLoginPopup>()));
            // back in the menu the tutorial's first match is done, and the server keeps it
            Assert.True(run.Until(() => run.Server.FindUser("1001").TutorialIndex == 1));
            opponent.Close();
        }
    }

    [Fact]
    public void MinimizingIsToldPauseHoldsTheShotAndQuittingTellsTheOpponentAndGoesBackToTheMenu()
    {
        using (GameRun run = new GameRun())
        {
            Opponent opponent = new Opponent(run);
            FindMatch(run, opponent);
            GolfPlayer me = GameManager.Instance.ThePlayer;

            GameManager.Instance.gameObject.SendMessage("OnApplicationPause", true);
            Assert.True(run.Until(() => opponent.Last(golf.req.type_enum.minimize_game) != null));
            Assert.Equal(me.ID, opponent.Last(golf.req.type_enum.minimize_game).minimize_game_data.match_id);

            HandlerButton(UIManager.Instance.Get<UIIngame>(), "Signal_OnBtExitRelease").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UIPausePopup>());
            Aim(Cup, 150f);
            run.Until(() => false, 0.3f);
            Assert.Equal(0, me.ShotsCount);

            HandlerButton(UIManager.Instance.Get<UIPausePopup>(), "Signal_OnQuitRelease").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UIMain>());
            Assert.True(run.Until(() => opponent.Last(golf.req.type_enum.QUIT_GAME) != null));
            Assert.Equal(me.ID, opponent.Last(golf.req.type_enum.QUIT_GAME).quit_game_data.match_id);
            Assert.Equal(GameState.GameStateTypes.Menu, GameManager.Instance.CurrentGameState);
            opponent.Close();
        }
    }

    [Fact]
    public void CancellingTheMatchmakingLeavesTheQueueAndNoMatchStartsOnceTheWaitHasPassed()
    {
        using (GameRun run = new GameRun())
        {
            Queue(run);
            ulong coins = run.Server.FindUser(PlayerData.Instance.Id).Coins;

            HandlerButton(UIManager.Instance.Get<UIMatchmaking>(), "Signal_OnCancelRelease").Press();
            Assert.True(UIManager.Instance.IsActiveInScene<UIMain>());
            // the server's match wait (0.2 s) passes: no match is held for the player, no fee is taken
            Assert.False(run.Until(() => !run.InMenu || run.Server.FindUser(PlayerData.Instance.Id).Coins != coins, 1f));
            Assert.True(UIManager.Instance.IsActiveInScene<UIMain>());
        }
    }

    [Fact]
    public void WhenTheSuddenDeathTimeIsUpThePlayerCannotShootAndGoesOnToTheNextHoleWithThePenalty()
    {
        // the opponent holes out first: the player has two seconds (the timer ends at one), the server's next hole comes after three
        Environment.SetEnvironmentVariable("GOLF_SERVER_SUDDEN_DEATH_MS", "2000");
        try
        {
            using (GameRun run = new GameRun())
            {
                Opponent opponent = new Opponent(run);
                FindMatch(run, opponent);
                GolfPlayer me = GameManager.Instance.ThePlayer;
                int par = StageManager.Instance.CurrentHole.Par;

                opponent.Send(new golf.req { type = golf.req.type_enum.hole_completed, hole_completed_data = new golf.hole_completed { match_id = opponent.Id, hole_id = (uint)StageManager.Instance.CurrentHole.Id } });
                Assert.True(run.Until(() => UIManager.Instance.Get<UIIngame>().SuddenDeathGo.activeInHierarchy));
                Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIFlyerSuddenDeath>()));
                Assert.False(me.CanShoot());
                Aim(Cup, 150f);
                Assert.False(run.Until(() => me.ShotsCount > 0, 0.3f));

                Assert.True(run.Until(() => me.HoleCounter == 1 && me.CanShoot() && Vector3.Distance(Manager<CameraManager>.Instance.CameraContainer.position, me.BallRigidbody.position) < 0.1f));
                Assert.Equal(par + 3, me.TotalScore);
                Drag(run, Cup, 150f);
                opponent.Close();
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GOLF_SERVER_SUDDEN_DEATH_MS", null);
        }
    }

    // The editor's learning automation as the host runs it (GOLF_BOT_MODE, a fresh database of the run's records): once the holes are in, the bot learns or tests on the first hole; before sets up what it finds
    static MonkeyDatabase FindMatchWithBot(GameRun run, MonkeyMode mode, Action<MonkeyAgent> before = null)
    {
        // the next hole comes soon after the bot holes out
        Environment.SetEnvironmentVariable("GOLF_SERVER_SUDDEN_DEATH_MS", "300");
        Environment.SetEnvironmentVariable("GOLF_BOT_MODE", mode.ToString());
        Assert.True(run.Until(() => run.InMenu));
        if (before != null)
        {
            StageManager.Instance.AllHolesLoaded += success => before(GameManager.Instance.GetPlayers().Single().GetComponent<MonkeyAgent>());
        }
        BotMode.Database = ScriptableObject.CreateInstance<MonkeyDatabase>();
        BotMode.Hook();
        Environment.SetEnvironmentVariable("GOLF_BOT_MODE", null);
        FindMatch(run);
        return BotMode.Database;
    }

    [Fact]
    public void LearningBotKeepsARecordWhenItHolesWithinThePar()
    {
        using (GameRun run = new GameRun())
        {
            MonkeyDatabase database = FindMatchWithBot(run, MonkeyMode.Learning);

            int spawnPoint = GameManager.Instance.GetPlayers().Single().StartPositionID + 1;
            int par = StageManager.Instance.CurrentHole.Par;

            // the record is kept when the bot's ball is back on a tee (the next hole)
            Assert.True(run.Until(() => database.RecordsCount == 1, 20f));
            MonkeyRecord record = database.GetRecordByIndex(0);
            Assert.Equal(spawnPoint, record.SpawnPointId);
            Assert.InRange(record.Path.ShotsCount, par - 1, par + 3);
        }
    }

    [Fact]
    public void TestingBotDiscardsARecordWhoseShotStartsAwayFromTheTee()
    {
        using (GameRun run = new GameRun())
        {
            List<MonkeyAgent> discarded = new List<MonkeyAgent>();
            MonkeyDatabase database = FindMatchWithBot(run, MonkeyMode.Testing, bot =>
            {
                // learned earlier in the run: a record of a hole in one, but from half a metre beside the tee
                SpawnPoint spawnPoint = StageManager.Instance.CurrentHole.GetSpawnPoint(bot.GetComponent<GolfPlayer>().StartPositionID);
                Vector3 tee = spawnPoint.transform.position + Vector3.right * 0.5f;
                MonkeyRecord record = new MonkeyRecord { SpawnPointId = int.Parse(spawnPoint.name) };
                record.Path.AddShot(new MonkeyShot { Position = tee, Direction = (StageManager.Instance.CurrentHole.GetHolePos() - tee).normalized, Force = 0.25f });
                BotMode.Database.AddRecord(record);
                bot.DiscardedFromTesting += agent => { discarded.Add(agent); BotMode.Database.RemoveRecord(agent.Record); };
            });

            Assert.True(run.Until(() => discarded.Count == 1, 20f));
            Assert.Equal(0, database.RecordsCount);
        }
    }

    [Fact]
    public void BotGivenTheEmptySeatReplaysARecordedShotIntoTheCup()
    {
        using (GameRun run = new GameRun())
        {
            FindMatch(run);
            GolfPlayer bot = GameManager.Instance.GetPlayers().Single();
            MonkeyAgent agent = bot.GetComponent<MonkeyAgent>();
            Assert.True(bot.IsBot());
            Assert.NotNull(agent.Record);
            Vector3 tee = bot.BallRigidbody.position;

            Assert.True(run.Until(() => bot.ShotsCount == 1, 20f));
            MonkeyShot shot = agent.Record.Path.GetShotByIndex(0);
            Assert.True(Vector3.Angle(bot.BallRigidbody.velocity, shot.Direction) < 1f);
            Assert.True(run.Until(() => bot.IsInHole));
            Assert.True(Vector3.Distance(tee, shot.Position) < 0.1f);
        }
    }
}
