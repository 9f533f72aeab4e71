using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>One test a job, driven by typed commands as the host takes them.</summary>
public class JobTests : GameTest {
    [Fact]
    public void FirstLaunchGoesThroughPushToANewPet() {
        Host.Boot(data);
        Host.Frame();
        Assert.Equal("push", Application.loadedLevelName);
        Run(0.5f);
        Assert.Equal("default", Application.loadedLevelName);
        Assert.Contains("name=Rabbit | day=Day 1 | size=450.000", Look);
        Assert.Contains("water=100% | food=70%", Look);
        Assert.StartsWith("Grow your Rabbit!", Dialogs.Single());
        Do("yes");
        Assert.StartsWith("First, Let's feed your Rabbit.", Dialogs.Single());
        Assert.Contains("[sound] play Sound/bgm1 (loop)", Out);
        Assert.Contains("ads: ad_admob_banner(Clone) ad_admob_inst(Clone)", Look);
    }

    [Fact]
    public void LaterLaunchShowsTheGrowthAndANewNoticeOnce() {
        ServerData("[{\"id\":\"n1\",\"text\":\"New cage\",\"link_url\":\"http://appnotice.example/n1\",\"image_url\":\"\"}]", AdTypes("admob", "admob", "", "imobile"));
        Pet(days: 3);
        Boot();
        Assert.Equal(new[] { "Increased! Bun became bigger by 5.6164グラム!", "★お知らせ★ New cage" }, Dialogs);
        Assert.Contains("day=Day 4 | size=466.84", Look);
        Do("yes");
        Assert.Contains("[browser] open http://appnotice.example/n1", Out);
        Assert.DoesNotContain("[ad] imobile full screen", Out);
        Boot();
        Assert.DoesNotContain("★お知らせ★ New cage", Dialogs);
        Assert.Contains("[ad] imobile full screen IMOBILE_SPOT_ID_PLACEHOLDER", Out);
    }

    [Fact]
    public void FeedingDropsFoodThatThePetRunsToAndEats() {
        Pet(food: 95);
        Boot();
        Do("press food");
        Assert.Contains("food: 1", Look);
        Assert.Equal("Dash", Anim);
        Assert.True(Until(() => Find<Food>() == null));
        Assert.Equal("Eat", Anim);
        Assert.Contains("food=100%", Look);
        Run(0.5f);
        Assert.Contains("[sound] play Sound/eat pitch 2", Out);
    }

    [Fact]
    public void CleaningFadesAndClearsTheDirt() {
        Pet(waterDays: 3.5);
        Boot();
        Assert.Contains("water=50%", Look);
        Assert.Contains("dirt: 5", Look);
        Do("press water");
        Assert.Contains("[sound] play Sound/shine3 pitch 1", Out);
        Run(1);
        Assert.Contains("fade: ", Look);
        Assert.Contains("water=100%", Look);
        Assert.Contains("dirt: 0", Look);
        Run(1.5f);
        Assert.Contains("body=Completed! Clean once a week.", Look);
        Do("press close");
        Assert.Contains("[ad] admob interstitial", Out);
    }

    [Fact]
    public void APictureIsTakenWithoutTheButtonsAndShared() {
        Pet();
        Boot();
        Do("press picture");
        Assert.DoesNotContain("picture", Look);
        Run(0.1f);
        var image = Path.Combine(data, "screenshot.png");
        Assert.True(File.Exists(image));
        Assert.Contains("[share] See my Bun\n[iPhone]", Out.Replace("\r", ""));
        Assert.Contains("| " + image, Out);
        Assert.Contains("buttons: food water picture menu watch", Look);
    }

    [Fact]
    public void ABiggerCageMakesThePetDrawSmaller() {
        Pet(days: 400);
        Boot();
        Assert.Contains(" pool", Look);
        Do("press pool");
        Assert.Equal("Do you want to change more big cage? (*Rabbit will look smaller than now.)", Dialogs.Last().Replace("\n", " "));
        Do("no", "press pool", "yes");
        Run(1);
        Assert.Contains("fade: ", Look);
        Run(2.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("poolLv"));
        Assert.InRange(Find<Player>().transform.localScale.y, 5.3f, 5.5f);
        Assert.DoesNotContain(" pool", Look);
    }

    [Fact]
    public void DeathHidesThePetAndStartsANewOne() {
        Pet(waterDays: 8);
        Boot();
        Assert.DoesNotContain("pet:", Look);
        Assert.Contains("buttons: \n", Look);
        Assert.Equal(" Your Bun has died.\nLet's grow the new one.", Dialogs.Single());
        Do("pause", "resume");
        Run(10);
        Assert.Single(Dialogs);
        Do("yes");
        Run(1);
        Assert.Contains("name=Rabbit | day=Day 1", Look);
        Assert.Contains("water=100% | food=70%", Look);
        Assert.StartsWith("Grow your Rabbit!", Dialogs.Last());
    }

    [Fact]
    public void ResetFromTheMenuStartsANewPetOnlyAfterYes() {
        Pet();
        Boot();
        Do("press menu", "press reset");
        Assert.StartsWith(" Are you really sure", Dialogs.Last());
        Do("no");
        Run(0.5f);
        Assert.Contains("name=Bun", Look);
        Do("press reset", "yes");
        Run(1);
        Assert.Contains("name=Rabbit | day=Day 1", Look);
    }

    [Fact]
    public void RenamingTakesTheTypedNameWithoutItsEnter() {
        Pet();
        Boot();
        Do("press menu", "press name");
        Assert.Contains("input: Bun", Look);
        Do("type Coco\\n", "press ok");
        Assert.Contains("name=Coco", Look);
        Assert.DoesNotContain("name_input_panel", Look);
        Run(0.5f);
        Do("press menu", "press name", "type Mimi", "press cancel");
        Assert.Contains("name=Coco", Look);
        Assert.Equal("Coco", PlayerPrefs.GetString("playerName"));
    }

    [Fact]
    public void WatchModeHidesTheUiUntilItEnds() {
        Pet();
        Boot();
        Do("press watch");
        Assert.DoesNotContain("day=", Look);
        Assert.Contains("buttons: watch_end\n", Look);
        Do("press watch_end");
        Assert.Contains("body=Exit watching mode.", Look);
        Assert.Contains("buttons: food water picture menu watch close", Look);
        Do("press close");
        Assert.Contains("[ad] admob interstitial", Out);
    }

    [Fact]
    public void TheMenuFadesInAndClosesWithAnInterstitial() {
        Pet();
        Boot();
        Do("press menu");
        var background = Find<ButtonManager>().menuPanel.GetComponent<UnityEngine.UI.Image>();
        Assert.InRange(background.color.a, 0, 0.5f);
        Run(0.4f);
        Assert.Equal(1, background.color.a);
        Do("press menu_close");
        Assert.Contains("menu_loading=Loading...", Look);
        Run(0.2f);
        Assert.DoesNotContain("[ad] admob interstitial", Out);
        Run(0.2f);
        Assert.Contains("[ad] admob interstitial", Out);
        Assert.Contains("menu_panel", Look);
        Run(0.5f);
        Assert.DoesNotContain("menu_panel", Look);
    }

    [Fact]
    public void SavingDataGetsACodeOrShowsTheError() {
        Pet();
        Boot();
        Do("press menu", "press data_transfer_add");
        Assert.Equal(" Do you want to save your current data and get save-code?", Dialogs.Last());
        Do("yes");
        Run(0.1f);
        Assert.Matches(@"^Save code Your code is \d{6}\.", Dialogs.Last());
        System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
        Do("press data_transfer_add", "yes");
        Run(0.1f);
        Assert.Equal("An error has occured. ", Dialogs.Last());
    }

    [Fact]
    public void RestoringFromACodeTakesTheNameAndFirstDate() {
        Pet(days: 10);
        Boot();
        Do("press menu", "press data_transfer_add", "yes");
        Run(0.1f);
        var code = Regex.Match(Dialogs.Last(), @"\d{6}").Value;
        Boot(Directory.CreateTempSubdirectory().FullName);
        Do("press menu", "press data_transfer_get");
        Do("type 000000", "press ok");
        Run(0.1f);
        Assert.Equal("An error has occured. ", Dialogs.Last());
        Run(0.5f);
        Do("press menu", "press data_transfer_get");
        Assert.Contains("code_input_panel(Clone)", Look);
        Do("type " + code, "press ok");
        Run(0.1f);
        Assert.Equal(" Your data was successfully restored.", Dialogs.Last());
        Do("yes");
        Run(1);
        Assert.Contains("name=Bun | day=Day 11", Look);
    }

    [Fact]
    public void OtherAppsAndReviewOpenTheirPages() {
        Pet();
        Boot();
        Do("press menu", "press other_apps", "press review");
        Assert.Contains("[browser] open http://appnotice.example/redirect_otherapps?appid=rabbit&osname=android&version=1.2", Out);
        Assert.Contains("[browser] open https://play.google.com/store/apps/details?id=com.example.petapp.rabbit", Out);
    }

    [Fact]
    public void TheSoundButtonMutesAndShowsTheState() {
        Pet();
        Boot();
        Do("press menu");
        Assert.Contains("sound_label=Sound ON", Look);
        Do("press sound");
        Assert.Contains("[sound] stop Sound/bgm1", Out);
        Assert.Contains("sound_label=Sound OFF", Look);
        Do("press bgm");
        Assert.DoesNotContain("play Sound/bgm2", Out);
        Do("press sound");
        Assert.Contains("sound_label=Sound ON", Look);
    }

    [Fact]
    public void TheBgmButtonCyclesTheTracksThenOff() {
        Pet();
        Boot();
        Do("press menu", "press bgm");
        Assert.Contains("bgm_label=BGM:2", Look);
        Assert.Contains("[sound] stop Sound/bgm1\n[sound] play Sound/bgm2 (loop)", Out.Replace("\r", ""));
        Do("press bgm", "press bgm");
        Assert.Contains("bgm_label=BGM:OFF", Look);
        Assert.EndsWith("[sound] stop Sound/bgm3", Out.Trim());
        Do("press bgm");
        Assert.Contains("bgm_label=BGM:1", Look);
    }

    [Fact]
    public void QuitRegistersTheRemindersAndEndsOnlyAfterYes() {
        Pet();
        Boot();
        Do("press menu", "press quit", "no");
        Assert.False(Engine.quit);
        Do("press quit", "yes");
        Assert.True(Engine.quit);
        Assert.Equal(53, Notification.scheduled.Count);
    }

    [Fact]
    public void TapsShowAnEffectAndSteerOrSettleThePet() {
        Pet();
        Boot();
        Do("tap 320 868");
        Assert.NotNull(GameObject.Find("tap_effect(Clone)"));
        Assert.Equal("Dash", Anim);
        Run(0.5f);
        Assert.Null(GameObject.Find("tap_effect(Clone)"));
        Assert.True(Until(() => Anim != "Dash"));
        Assert.InRange(Find<Player>().transform.position.x, -0.2f, 0.2f);
        var pet = Find<Player>().transform.position;
        Do($"tap {pet.x * 100 + 320} {pet.y * 100 + 568}");
        Assert.Contains(Anim, new[] { "Stay3", "Sleep" });
        Do("press food");
        Host.Do($"tap {pet.x * 100 + 320} {pet.y * 100 + 568}");
        Assert.Equal("Dash", Anim);
    }

    [Fact]
    public void ThePetLivesOnItsOwnAsTimePasses() {
        Random.InitState(Seed(r => r.Next(0, 20) == 0));
        Pet();
        Boot();
        Assert.Contains(Anim, new[] { "Stay3", "Sleep" });
        var asleep = Find<Player>().transform.position;
        Run(5);
        Assert.Equal(asleep, Find<Player>().transform.position);
        Random.InitState(Seed(r => r.Next(0, 20) != 0));
        Boot();
        Assert.Equal("Walk", Anim);
        var start = Find<Player>().transform.position;
        Assert.Contains("water=86%", Look);
        PlayerPrefs.SetString("lastWaterChangeDate", Ago(3.5));
        PlayerPrefs.SetString("firstSaveDate", Ago(30));
        Run(10);
        Assert.NotEqual(start, Find<Player>().transform.position);
        Assert.Contains("size=618.4", Look);
        Assert.Contains("water=50%", Look);
        Assert.Contains("dirt: 5", Look);
    }

    [Fact]
    public void PauseSchedulesRemindersAndResumeClearsThemAndGrows() {
        Pet(food: 80);
        Boot();
        Do("pause");
        Assert.Equal(53, Notification.scheduled.Count);
        Assert.Equal((0, 103680.0, "Bun requests to feed."), Notification.scheduled[0]);
        Assert.Equal(241920.0, Notification.scheduled[1].seconds);
        Assert.Equal("Bun requests to clean.", Notification.scheduled[2].message);
        Assert.Equal((52, 50 * 604800.0, "Remember Rabbit..."), Notification.scheduled[52]);
        PlayerPrefs.SetString("firstSaveDate", Ago(30));
        Do("resume");
        Assert.Empty(Notification.scheduled);
        Assert.Contains("day=Day 31 | size=618.4", Look);
    }

    [Fact]
    public void AdsComeFromTheNetworksTheServerNames() {
        ServerData("[]", AdTypes("imobile", "imobile", "imobile", "imobile"));
        Pet();
        Boot(3);
        Assert.Contains("ads: ad_imobile_banner(Clone) ad_imobile_inst(Clone)", Look);
        Assert.Contains("[ad] imobile banner IMOBILE_BANNER_SPOT_ID", Out);
        Assert.Contains("ad_title=Stand-in na… | ad_description=A placeholder", Look);
        Do("press watch", "press watch_end", "press close");
        Assert.Contains("[ad] imobile full screen IMOBILE_INST_SPOT_ID", Out);
    }

    [Fact]
    public void ThePetTypePanelSetsTheTypeAfterYes() {
        Boot();
        Assert.Contains("type1 type2 type3", Look);
        Do("press type2");
        Assert.Equal(" Are you sure you want to keep this Rabbit?", Dialogs.Last());
        Do("yes");
        Assert.Equal(2, PlayerPrefs.GetInt("playerType"));
        Assert.StartsWith("Grow your Rabbit!", Dialogs.Last());
        Assert.DoesNotContain("player_select_panel", Look);
    }

    [Fact]
    public void TheManagersResetBringsBackANewPetsState() {
        Pet(days: 30, waterDays: 3, food: 20);
        Prefs(("poolLv", "1"));
        Boot();
        Find<GrowManager>().reset();
        Find<WaterManager>().reset();
        Find<FoodManager>().reset();
        Assert.Equal(1, Find<GrowManager>().getDay());
        Assert.Equal(0, PlayerPrefs.GetInt("poolLv"));
        Run(10.1f);
        Assert.Contains("water=100% | food=100%", Look);
    }
}
