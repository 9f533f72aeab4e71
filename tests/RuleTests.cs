/*
 * Xunit tests that drive the pet game through the GameTest helpers. Each test sets up saved state
 * with Pet, Prefs or ServerData, starts the game with Boot, acts with Do or Run, then checks Look,
 * the Out text, the Dialogs list or PlayerPrefs. They cover hunger and death, reminders, day and
 * size, the review dialog, interstitial counting and ad fallbacks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest {
    [Fact]
    public void HungerAndWaterFallWithTimeAndHungerAtZeroKillsThePet() {
        Pet(waterDays: 3.5, food: 70, foodDays: 1);
        Boot();
        Assert.Contains("water=50% | food=45%", Look);
        Assert.Equal(45, PlayerPrefs.GetInt("hungryParam"));
        // With hunger at 5 and its last update a day ago, the test expects the next update within
        // the 1.1 second run to drain it to 0% and show the death dialog.
        PlayerPrefs.SetInt("hungryParam", 5);
        PlayerPrefs.SetString("lastHungryParamUpdateDate", Ago(1));
        Run(1.1f);
        Assert.Equal("0%", Find<FoodManager>().foodText.text);
        Assert.Equal(" Your Bun has died.\nLet's grow the new one.", Dialogs.Last());
        Assert.DoesNotContain("pet:", Look);
    }

    [Fact]
    public void RemindersAlreadyPastAreLeftOut() {
        Pet(waterDays: 4, food: 40);
        Boot();
        Do("pause");
        // Reminders already past are dropped, leaving 51. The first is the feed warning at 103680
        // seconds, which is 1.2 days.
        Assert.Equal(51, Notification.scheduled.Count);
        Assert.Equal((0, 103680.0, "Feed now! Bun is dying!"), Notification.scheduled[0]);
        Assert.Equal("Clean now! Bun is dying!", Notification.scheduled[1].message);
        // 2 * 604800 seconds is 14 days.
        Assert.Equal(2 * 604800.0, Notification.scheduled[2].seconds);
    }

    [Fact]
    public void DayAndSizeComeFromTheFirstSaveDateAndTheCageLevel() {
        Pet(days: 0.99);
        Prefs(("poolLv", "1"));
        Boot();
        Assert.Contains("day=Day 1 | size=455.5", Look);
        Assert.InRange(Find<Player>().transform.localScale.y, 0.91f, 0.92f);
        // The first save was 0.99 days ago, which gives Day 1. Moving it to 1.01 days ago and
        // pausing then resuming should give Day 2.
        PlayerPrefs.SetString("firstSaveDate", Ago(1.01));
        Do("pause", "resume");
        Assert.Contains("day=Day 2", Look);
    }

    [Fact]
    public void TheReviewDialogShowsFromDaySevenHalfTheTimeUntilAnswered() {
        Pet(days: 10);
        Boot();
        CleanWithReviewDraw(1);
        Assert.Contains("[ad] admob interstitial", Out);
        CleanWithReviewDraw(0);
        Assert.StartsWith("Thank you for playing! If you enjoy playing this app", Dialogs.Last());
        // Only one interstitial so far, because the 0 draw showed the review dialog in place of an
        // ad.
        Assert.Single(Out.Split("interstitial").Skip(1));
        Do("yes");
        Assert.Contains("[browser] open https://play.google.com/store/apps/details?id=com.example.petapp.rabbit", Out);
        CleanWithReviewDraw(0);
        // Once the dialog has been answered, a 0 draw no longer shows it, so a second interstitial
        // appears.
        Assert.Equal(2, Out.Split("interstitial").Length - 1);
    }

    /// <summary>Cleans, then closes the "Completed!" dialog with the review dialog's draw set.</summary>
    void CleanWithReviewDraw(int draw) {
        Do("press water");
        Run(2.5f);
        // The seed is picked by a test on the first r.Next(0, 2), so the coin flip made on close
        // comes out as draw.
        Random.InitState(Seed(r => r.Next(0, 2) == draw));
        Do("press close");
    }

    [Fact]
    public void AnInterstitialShowsEveryNthCallAndAnEmptyDialogAdTypeShowsNone() {
        ServerData("[]", AdTypes("admob", "admob", "admob", ""));
        Pet();
        Boot();
        Assert.DoesNotContain("[ad] imobile full screen", Out);
        var ads = Find<AdManager>();
        // With 3, the first two calls show nothing and the third does. Run gives the ad time to
        // appear.
        ads.ShowInst(3);
        ads.ShowInst(3);
        Run(0.1f);
        Assert.DoesNotContain("[ad] admob interstitial", Out);
        ads.ShowInst(3);
        Run(0.1f);
        Assert.Contains("[ad] admob interstitial", Out);
    }

    [Fact]
    public void UnknownAdTypesAndAnswersThatAreNotJsonFallBackToNend() {
        ServerData("[]", "{\"banner_type\":\"other\"}");
        Pet();
        Boot(2);
        Assert.Contains("ads: ad_nend_banner(Clone) ad_nend_inst(Clone)", Look);
        Assert.DoesNotContain("ad_title", Look);
        Assert.Contains("[ad] imobile full screen", Out);
        Do("press watch", "press watch_end", "press close");
        Assert.Contains("[ad] nend interstitial NEND_SPOT_ID", Out);
        // Answers that are not JSON take the same nend fallback. The imobile full screen shows
        // again on this boot, making two.
        ServerData("not json", "<html>");
        Boot(2);
        Assert.Contains("ads: ad_nend_banner(Clone) ad_nend_inst(Clone)", Look);
        Assert.Equal(2, Out.Split("[ad] imobile full screen").Length - 1);
    }
}
