/*
 * Tests the level selection scene, scene 1, against progress written by Play.Progress. Progress
 * stores a status byte and a best time per level, placed into save slots through the game's level
 * codes, with 255 for levels left locked. The tests cover stars, times and locks on the icons, the
 * star and point totals, and the secret levels opened by stars. They also cover the tabs that
 * scroll to a section and follow the section in view, and the fades and back navigation.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectionTests
{
    static void StartWithThreeLevelsDone() =>
        Play.Start(1, () => Play.Progress(new byte[] { 3, 2, 1 }, new[] { 12.5f, 20f, 30f }));

    /// <summary>
    /// levelIcons is 0-based, so Icon(n) is level n.
    /// </summary>
    static GameObject Icon(int level) => LevelSelectionScript.levelIcons[level - 1];

    [Fact]
    public void IconsShowSavedStarsTimesLocksAndTotals()
    {
        StartWithThreeLevelsDone();
        // Child 1 of an icon holds three stars, two of them lit for status 2; child 7 shows the
        // best time.
        Assert.Equal(new[] { true, true, false }, Icon(2).transform.GetChild(1).Cast<Transform>().Select(s => s.gameObject.activeSelf));
        Assert.Equal("12.5s", Icon(1).transform.GetChild(7).GetComponent<Text>().text);
        // Level 4, one past the last finished level, is open with its lock (child 2) hidden, while
        // level 5 stays locked.
        Assert.True(Icon(4).GetComponent<Button>().interactable);
        Assert.False(Icon(4).transform.GetChild(2).gameObject.activeSelf);
        Assert.False(Icon(5).GetComponent<Button>().interactable);
        Assert.True(Icon(5).transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(6, LevelSelectionScript.starCount);
        // Points are 237 per finished level plus 90 per star, minus the best times. Here that is
        // 711 + 540 - 62.5 = 1188.5. A single 0-status level at 26.4 s gives 237 - 26.4 = 210.6.
        Assert.Equal(3 * 237 + 6 * 90 - 62.5f, LevelSelectionScript.point, 3);

        Play.Start(1, () => Play.Progress(new byte[] { 0 }, new[] { 26.4f }));
        Assert.Equal("26.4s", Icon(1).transform.GetChild(7).GetComponent<Text>().text);
        Assert.Equal(237 - 26.4f, LevelSelectionScript.point, 3);
    }

    [Fact]
    public void WithEveryRegularLevelFinishedTheListScrollsToTheLastLevel()
    {
        // 115 levels at 3 stars and 77 at 2 give 345 + 154 = 499 stars across the 192 regular
        // levels.
        byte[] stars = Enumerable.Range(0, 192).Select(n => (byte)(n < 115 ? 3 : 2)).ToArray();
        Play.Start(1, () => Play.Progress(stars, Enumerable.Repeat(10f, 192).ToArray()));
        Assert.Equal(499, LevelSelectionScript.starCount);
        // With all regular levels finished, the content's y is the negated y of icon 200, less
        // 260.
        Assert.Equal(-Icon(200).transform.localPosition.y - 260f, GameObject.Find("Content").transform.localPosition.y);
    }

    /// <summary>
    /// 166 three-star levels give 498 stars and 167 give 501, so icons 193 and 200 unlock between
    /// those two totals.
    /// </summary>
    [Theory]
    [InlineData(166, false)]
    [InlineData(167, true)]
    public void SecretLevelsOpenAtFiveHundredStars(int threeStarLevels, bool open)
    {
        Play.Start(1, () => Play.Progress(Enumerable.Repeat((byte)3, threeStarLevels).ToArray(), Enumerable.Repeat(10f, threeStarLevels).ToArray()));
        Assert.Equal(open, Icon(193).GetComponent<Button>().interactable);
        Assert.Equal(open, Icon(200).GetComponent<Button>().interactable);
    }

    [Fact]
    public void AnIconFadesOutAndLoadsItsLevelAndTheBackKeyLoadsTheMenu()
    {
        StartWithThreeLevelsDone();
        // Level 4's icon loads scene 5 after its fade, and Escape in level selection returns to
        // the menu, scene 0.
        Assert.True(Icon(4).GetComponent<Button>().Press());
        Play.Run(0.5f);
        Assert.Equal(1, Play.Scene);
        Play.Until(() => Play.Scene != 1);
        Assert.Equal(5, Play.Scene);

        Play.Load(1);
        Play.Key(KeyCode.Escape);
        Play.Until(() => Play.Scene != 1);
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void TotalsShowAndTheTabsScrollToTheirSectionAndFollowTheSectionInView()
    {
        // Level 4 has status 0 and time 1000000, the time Progress gives locked levels. The totals
        // still come to 6 stars out of 600 and 1188.50 points, so level 4 adds nothing.
        Play.Start(1, () => Play.Progress(new byte[] { 3, 2, 1, 0 }, new[] { 12.5f, 20f, 30f, 1000000f }));
        Play.Run(0.5f);
        Assert.Equal("6/600", Play.Get<Text>("Canvas/TotalStar").text);
        Assert.Equal("1188.50", Play.Get<Text>("Canvas/TotalPoint").text);
        // The tab for the section in view is the one that is not interactable.
        Assert.Equal(new[] { false, true, true }, Tabs());

        ScrollRect scroll = Play.Get<ScrollRect>("Canvas/Scroll");
        Play.Press("Canvas/Tab2");
        Play.Until(() => scroll.velocity == Vector2.zero);
        Play.Run(0.3f);
        // Tab2 scrolls until the content rests 50 units past twoBallStartPoint.
        Assert.Equal(-LevelSelectionScript.twoBallStartPoint - 50f, scroll.content.localPosition.y);
        Assert.Equal(new[] { true, false, true }, Tabs());

        Play.Press("Canvas/Tab1");
        Play.Until(() => scroll.velocity == Vector2.zero);
        Play.Run(0.3f);
        Assert.True(scroll.content.localPosition.y <= 0f);
        Assert.Equal(new[] { false, true, true }, Tabs());

        scroll.content.localPosition = new Vector3(0, -LevelSelectionScript.multiBallStartPoint); // the player's drag, as the engine moves it
        Play.Run(0.3f);
        // Moving the content to the multi-ball section makes Tab3 the current tab within 0.3 s,
        // with no tab pressed.
        Assert.Equal(new[] { true, true, false }, Tabs());
    }

    static bool[] Tabs() => new[] { "Tab1", "Tab2", "Tab3" }.Select(t => Play.Get<Button>("Canvas/" + t).interactable).ToArray();

    [Fact]
    public void SecretLevelInfoShowsAboveTheTappedIconAndHides()
    {
        StartWithThreeLevelsDone();
        Assert.True(Icon(193).transform.GetChild(3).GetComponent<Button>().Press());
        RectTransform info = (RectTransform)GameObject.Find("SecretInfo").transform;
        // The info panel is placed 460 units above the tapped secret icon, and its image hides by
        // 1.4 s.
        Assert.Equal(Icon(193).transform.position.y + 460f, info.position.y);
        Assert.True(info.GetComponent<Image>().enabled);
        Play.Run(1.4f);
        Assert.False(info.GetComponent<Image>().enabled);
    }

    [Fact]
    public void ScreenFadesInAfterALoadAndBackLoadsThePreviousScene()
    {
        StartWithThreeLevelsDone();
        // The alpha of GUI.color is the screen fade: partly opaque right after load, clear after a
        // second, and rising again while Back leaves for scene 0.
        Assert.True(GUI.color.a < 1f);
        Play.Run(1f);
        Assert.Equal(0f, GUI.color.a);
        Play.Press("Canvas/Back");
        Play.Run(0.5f);
        Assert.True(GUI.color.a > 0f);
        Play.Until(() => Play.Scene != 1);
        Assert.Equal(0, Play.Scene);
    }
}
