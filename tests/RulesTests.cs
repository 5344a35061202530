using UnityEngine;
using Xunit;

// Rules the features rest on: unlock conditions, masked words, time texts.
public class RulesTests
{
    // open_module rows the way the game's table holds them: a Condition list of {type, values}
    private const string Modules = "[{\"id\":1,\"module\":\"A\",\"Condition\":[{\"type\":\"UserLv\",\"values\":[3]}],\"tips\":\"Reach level 3\"},"
        + "{\"id\":2,\"module\":\"B\",\"Condition\":[{\"type\":\"Role\",\"values\":[1001]}],\"tips\":\"Meet role 1001\"},"
        + "{\"id\":3,\"module\":\"C\",\"Condition\":[{\"type\":\"MapEvent\",\"values\":[10010101]}],\"tips\":\"Clear the first battle\"},"
        + "{\"id\":4,\"module\":\"D\",\"Condition\":[{\"type\":\"UserLv\",\"values\":[3]},{\"type\":\"Role\",\"values\":[1002]}],\"tips\":\"Level 3 and role 1002\"}]";

    /// <summary>
    /// Each game gets the four rows above as its open_module table before logging in; the area
    /// names the set of server answers the player's state comes from.
    /// </summary>
    private static Game LoggedIn(string area)
    {
        var game = new Game(area);
        game.Table("open_module", Modules);
        game.LogIn();
        return game;
    }

    [Fact]
    public void ModulesOpenWhenThePlayerMeetsLevelRoleAndMapEvent()
    {
        using (var game = LoggedIn("home-rules"))   // level 3, role 1001, up to event 10010101
        {
            Assert.True(OpenModuleConfig.Check(1));
            Assert.True(OpenModuleConfig.Check(2));
            Assert.True(OpenModuleConfig.Check(3));
            // A condition that is never met runs the game for the whole budget of 10. That is time
            // enough for an alert to appear if a passing check raised one, and none should.
            game.RunUntil(() => false, 10);
            Assert.Null(game.View<AlertView>());

            // every unit of a condition must hold: level 3 is met, role 1002 is not
            Assert.False(OpenModuleConfig.Check(4));
            // A failed Check does more than return false: it shows the row's tips in an AlertView.
            Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
            Assert.Equal("Level 3 and role 1002", game.View<AlertView>().MsgText.text);
        }
    }

    [Fact]
    public void ALockedModuleTellsItsTipsForEachUnmetCondition()
    {
        using (var game = LoggedIn("server"))   // a new player: level 1, only the helper role 1001, no event cleared
        {
            // Ids 1, 3 and 4 each have a condition this player fails. Id 2 asks for role 1001,
            // which the player has, so it is left out.
            foreach (int id in new[] { 1, 3, 4 })
            {
                Assert.False(OpenModuleConfig.Check(id));
                Assert.True(game.RunUntil(() => game.View<AlertView>() != null), game.Log);
                Assert.Equal(OpenModuleConfig.Get(id).tips, game.View<AlertView>().MsgText.text);
                // The alert is closed and waited away before the next id, so the next wait finds
                // that id's alert and not the one still open.
                game.View<AlertView>().OnClickOk();
                Assert.True(game.RunUntil(() => game.View<AlertView>() == null), game.Log);
            }
        }
    }

    [Fact]
    public void AWordFromTheMaskListIsFoundAndStarredOut()
    {
        using (var game = new Game())
        {
            game.LogIn();   // the login screen reads Config/maskwork.txt
            Assert.True(MaskWordTool.HaveMaskWord("my badword name"));
            Assert.False(MaskWordTool.HaveMaskWord("my good name"));
            // Each character of the found word becomes one star: the seven letters of "badword"
            // give seven stars, and the words around it stay.
            Assert.Equal("my ******* name", MaskWordTool.ReplaceMaskWord("my badword name"));
            Assert.Equal("my good name", MaskWordTool.ReplaceMaskWord("my good name"));
        }
    }

    [Fact]
    public void TimeTextsCountDownAndPickTheLargestUnit()
    {
        // countdowns: hours : minutes : seconds, a time gone by counts as zero
        Assert.Equal("01 : 02 : 05", GameTimeTool.GetCDTimeStr(3725));
        Assert.Equal("00 : 00 : 00", GameTimeTool.GetCDTimeStr(-5));
        // ServerTime() - 100 is a moment 100 seconds ago. The rest time to it shows as zero, never
        // as a negative time.
        Assert.Equal("00 : 00 : 00", GameTimeTool.GetRestTime(GameTimeTool.ServerTime() - 100));

        // the largest whole unit, in the code's (masked) unit words: seconds, minutes, hours, days
        Assert.Equal("59#$79d2$#", GameTimeTool.GetTimeText(59));
        // The unit changes at the unit's full size: 59 stays in seconds, and 60 is the first value
        // shown in minutes.
        Assert.Equal("1#$5206$#", GameTimeTool.GetTimeText(60));
        // 24 * 3600 - 1 = 86399 seconds is still below a day, so it shows in hours: 86399 / 3600
        // gives 23 whole hours.
        Assert.Equal("23#$3488f1$#", GameTimeTool.GetTimeText(24 * 3600 - 1));
        // 2 * 24 * 3600 = 172800 seconds is exactly two days, so it shows as 2 in days.
        Assert.Equal("2#$5929$#", GameTimeTool.GetTimeText(2 * 24 * 3600));

        // the next daily refresh is 5 o'clock: later the same morning, or the next day after 5
        Assert.Equal(new System.DateTime(2024, 3, 4, 5, 0, 0), GameTimeTool.GetNextDayTime(new System.DateTime(2024, 3, 4, 4, 59, 0)));
        // Exactly 5 o'clock counts as already passed, so the next refresh is the following day's.
        Assert.Equal(new System.DateTime(2024, 3, 5, 5, 0, 0), GameTimeTool.GetNextDayTime(new System.DateTime(2024, 3, 4, 5, 0, 0)));
        // the weekly one is Monday 5 o'clock (2024-03-04 is a Monday)
        Assert.Equal(new System.DateTime(2024, 3, 11, 5, 0, 0), GameTimeTool.GetNextWeekTime(new System.DateTime(2024, 3, 6, 12, 0, 0)));
    }
}
