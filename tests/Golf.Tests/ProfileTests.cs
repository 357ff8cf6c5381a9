using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Profile, tiers, localization and audio from the main menu: the footer's leaderboard tab, the header's options, the tiers of a mode.
public class ProfileTests
{
    const string Me = "{\"Id\":\"1001\",\"DisplayName\":\"Guest 1001\",\"Token\":\"token-1001\",\"Realm\":\"FREETOPLAY\",\"Coins\":1000,\"Gems\":20,\"Level\":1,\"TotalWinnings\":100}";
    const string Carla = "{\"Id\":\"1002\",\"DisplayName\":\"Carla\",\"Token\":\"token-1002\",\"Realm\":\"FREETOPLAY\",\"Level\":7,\"GamesPlayed\":40,\"GamesWon\":22,"
        + "\"BestWinStreak\":6,\"HolesInOne\":3,\"TotalWinnings\":9100,\"Products\":{\"700\":3,\"6004\":7},\"EquippedClubs\":[700]}";

    static string TextOf(Component root, string name)
    {
        return root.GetComponentsInChildren<Text>().First(t => t.name == name).text;
    }

    static void Press(Component root, string name)
    {
        GameRun.HandlerButton(root, name).Press();
    }

    static GameRun StartInMenu(GameRun run)
    {
        Assert.True(run.Until(() => run.InMenu && UIManager.Instance.IsActiveInScene<UIMain>()));
        return run;
    }

    [Fact]
    public void AnotherPlayersProfileFromTheLeaderboardIsFilledFromTheServer()
    {
        using (GameRun run = StartInMenu(GameRun.ReturningPlayer("token-1001", Me, Carla)))
        {
            Press(UIManager.Instance.Get<UIFooter>(), "BtLeaderboard");
            UILeaderboardPage board = UIManager.Instance.Get<UILeaderboardPage>();
            Assert.True(run.Until(() => board.GetComponentsInChildren<Text>().Any(t => t.name == "Place_1")));
            Assert.Equal("#1 Carla 9,100 - Prize: 500 gems", TextOf(board, "Place_1"));

            Press(board, "BtProfile_1002");
            UIUserProfilePopup popup = UIManager.Instance.Get<UIUserProfilePopup>();
            Assert.True(run.Until(() => popup.gameObject.activeInHierarchy && popup.TfUserName.text == "Carla"));
            Assert.Equal("7", popup.TfLevel.text);
            Assert.Equal("55% (22 of 40)", TextOf(popup, "TfWinRateValue"));
            Assert.Equal("3", TextOf(popup, "tfHolesInOneValue"));
            Assert.Equal("Level 3", TextOf(popup.transform.Find("ClubIce"), "TfLevel"));
            Assert.True(run.Until(() => popup.ImgUserAvatar.sprite != PlayerData.Instance.DefaultAvatarSprite));
            Assert.Equal(128, popup.ImgUserAvatar.sprite.texture.width);
        }
    }

    [Fact]
    public void OnTheNextVisitOfTheTiersALockedTierShowsItsLevelAndDoesNotPlayAndTier1Plays()
    {
        using (GameRun run = StartInMenu(new GameRun()))
        {
            // the page is set up again on the next visit
            Press(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard");
            UITiersPage tiers = UIManager.Instance.Get<UITiersPage>();
            tiers.OnBackButton();
            Press(UIManager.Instance.Get<UIMain>(), "OnPlayClickStandard");

            Press(tiers, "btScrollRight");
            UITierItem locked = null;
            Assert.True(run.Until(() => (locked = tiers.GetComponentsInChildren<UITierItem>().FirstOrDefault(t => t.InternalTierConfig != null && t.InternalTierConfig.ID == 2 && t.BtnsEnabled)) != null));
            Assert.Equal("Unlocks at level 2", TextOf(locked, "tfLocked"));

            Press(locked, "Signal_OnBtTierRelease");
            run.Until(() => false, 0.2f);
            Assert.True(UIManager.Instance.IsActiveInScene<UITiersPage>());
            Assert.False(UIManager.Instance.IsActiveInScene<UIMatchmaking>());

            Press(tiers, "btScrollLeft");
            UITierItem first = null;
            Assert.True(run.Until(() => (first = tiers.GetComponentsInChildren<UITierItem>().FirstOrDefault(t => t.InternalTierConfig != null && t.InternalTierConfig.ID == 1 && t.BtnsEnabled)) != null));
            Press(first, "Signal_OnBtTierRelease");
            Assert.True(run.Until(() => UIManager.Instance.IsActiveInScene<UIMatchmaking>()));
        }
    }

    [Fact]
    public void TheLanguageChosenInTheOptionsTranslatesAndFallsBack()
    {
        using (GameRun run = StartInMenu(new GameRun()))
        {
            Press(UIManager.Instance.Get<UIHeader>(), "BtOptions");
            UIOptionsPage options = UIManager.Instance.Get<UIOptionsPage>();
            while (LocalizationManager.Instance.SavedLangId != "es")
            {
                options.BtLanguage.Press();
            }

            Assert.Equal("Tienda", TextOf(UIManager.Instance.Get<UIFooter>(), "TfShop"));
            Assert.Equal("Idioma: Español", options.TfLanguage.text);
            Assert.Equal("Tienda", LocalizationManager.Instance.GetLocaleStringWithLocale("es-MX", "menu_shop"));
            Assert.Equal("Shop", LocalizationManager.Instance.GetLocaleStringWithLocale("fr", "menu_shop"));
            Assert.Equal("no_such_text", LocalizationManager.Instance.GetLocaleString("no_such_text"));
        }
    }

    [Fact]
    public void TheMenusMusicStopsWhenMutedInTheOptions()
    {
        using (GameRun run = StartInMenu(new GameRun()))
        {
            Press(UIManager.Instance.Get<UIHeader>(), "BtOptions");
            UIOptionsPage options = UIManager.Instance.Get<UIOptionsPage>();
            AudioSource music = GameAudioManager.Instance.GetComponents<AudioSource>().Single(s => s.loop);
            Assert.True(music.isPlaying);
            Assert.Equal("music_menu", music.clip.name);

            options.BtMusic.Press();
            Assert.False(music.isPlaying);
            Assert.Equal("Music: Off", options.TfMusic.text);
        }
    }
}
