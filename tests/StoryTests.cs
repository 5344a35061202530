using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The AVG story: YLAVGView.SwitchToAVG switches to AVGScene, whose YLAVGView plays the story file of
// Resources/Scenario line by line in its Dialog, a touch shows the next, the backlog keeps what was read.
public class StoryTests
{
    private static string Shown(AVG.Dialog dialog)
    {
        return string.Concat(dialog.ChRect.GetComponentsInChildren<UIText>().Select(t => t.text));
    }

    // the page is read out and waits for a touch ([p])
    private static bool PageRead()
    {
        return AVG.Config.Parser.WaitType == AVG.WaitStopType.WaitClearPage;
    }

    private static void StartGame(Game game)
    {
        game.Start("StartupScene");
        Assert.True(game.RunUntil(() => game.View<StartupView>() != null));
        ConfigLoader.LoadFromJson(false);
    }

    [Fact]
    public void AStoryPlaysLineByLineAndIsReadBack()
    {
        using (var game = new Game("story"))
        {
            StartGame(game);

            Assert.True(YLAVGView.SwitchToAVG("story_test"));

            Assert.True(game.RunUntil(() => game.View<YLAVGView>() != null && PageRead()));
            var view = game.View<YLAVGView>();
            Assert.Equal("早上好，指挥官。", Shown(view.Dialog));
            Assert.Equal("Lina", view.Dialog.NameLabel.text);
            Assert.True(view.Dialog.NameFrame.activeSelf);
            Assert.NotNull(AVG.AVGObjectManager.I.GetItem("Lina").GetComponent<AVG.Live2DRole>());

            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(PageRead));
            Assert.Equal("今天也要加油哦。", Shown(view.Dialog));
            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(PageRead));
            Assert.Equal("风从港口吹来。", Shown(view.Dialog));
            Assert.False(view.Dialog.NameFrame.activeSelf);

            Assert.Equal(new[] { "Lina：早上好，指挥官。", "Lina：今天也要加油哦。", "风从港口吹来。" },
                Enumerable.Range(0, AVG.History.Count).Select(i => AVG.History.GetUnit(i).text));
            Assert.Equal("Icon/Head/head_lina", AVG.History.GetUnit(0).icon);
            Assert.Null(AVG.History.GetUnit(2).icon);

            Assert.Equal(3, view.Backlog.OnCellCountGet(null));
            var cell = Object.Instantiate(Resources.Load<GameObject>("Prefabs/View/BacklogCell")).GetComponent<BacklogCell>();
            cell.Index = 0;
            view.Backlog.OnCellUpdate(null, cell);
            Assert.Equal("Lina：早上好，指挥官。", cell.Txt.text);
            Assert.True(cell.Head.gameObject.activeSelf);
            cell.Index = 2;
            view.Backlog.OnCellUpdate(null, cell);
            Assert.Equal("风从港口吹来。", cell.Txt2.text);
            Assert.False(cell.Head.gameObject.activeSelf);

            view.Dialog.OnAvgTouched();
            Assert.True(game.RunUntil(() => ViewController.Navigation is MainScene, 300));
            Assert.Null(AVG.AVGObjectManager.I.GetItem("Lina"));
        }
    }
}
