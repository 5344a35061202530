/*
 * Book hub view. Each click handler opens one book view. Jump reopens the view recorded in
 * BookModel, switches to the recorded tab, and for the memory book scrolls to the recorded config
 * and clears it.
 */
using System.Reflection;
using UnityEngine;

// 图鉴主界面：各类图鉴的入口；从剧情回来时打开看剧情前的图鉴分页
public class BookView : ViewController
{
    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public void OnRoleClick()
    {
        Navigation.OpenViewAsync<RoleBookView>();
    }

    public void OnRoleStoryClick()
    {
        Navigation.OpenViewAsync<RoleStoryBookView>();
    }

    public void OnTrumpClick()
    {
        Navigation.OpenViewAsync<TrumpBookView>();
    }

    public void OnMonsterClick()
    {
        Navigation.OpenViewAsync<MonsterBookView>();
    }

    public void OnPropClick()
    {
        Navigation.OpenViewAsync<PropBookView>();
    }

    public void OnBuildingClick()
    {
        Navigation.OpenViewAsync<BuildingBookView>();
    }

    public void OnMemoryClick()
    {
        Navigation.OpenViewAsync<MemoryBookView>();
    }

    public void OnGiftClick()
    {
        Navigation.OpenViewAsync<GiftBookView>();
    }

    public void OnStoryClick()
    {
        Navigation.OpenViewAsync<BYTownStoryBookView>();
    }

    public void OnActivityStoryClick()
    {
        Navigation.OpenViewAsync<ActivityStoryBookView>();
    }

    public void OnExploreStoryClick()
    {
        Navigation.OpenViewAsync<ExploreStoryBookView>();
    }

    /// <summary>
    /// 打开记下的图鉴界面，并切回记下的分页
    /// </summary>
    public void Jump()
    {
        // Nothing recorded means nothing to reopen.
        if (string.IsNullOrEmpty(BookModel.JumpViewName))
        {
            return;
        }
        // Copied before the asynchronous open, so the callback uses the index as it was at call
        // time.
        int tabIndex = BookModel.JumpTabIndex;
        Navigation.OpenViewAsync(BookModel.JumpViewName, true, (ret) =>
        {
            // Finds a public field named "TabHeader" by reflection; views without it skip the tab
            // switch.
            FieldInfo field = ret.GetType().GetField("TabHeader");
            TabControl tab = field != null ? field.GetValue(ret) as TabControl : null;
            // Index 0 or less leaves the view on the tab it opened with.
            if (tab != null && tabIndex > 0)
            {
                tab.OnHeadClick(tabIndex);
            }
            MemoryBookView memory = ret as MemoryBookView;
            if (memory != null && BookModel.NeedMoveMemoryConfig != null)
            {
                memory.MoveTo(BookModel.NeedMoveMemoryConfig);
                // Cleared after use, so later opens of the memory book do not scroll again.
                BookModel.NeedMoveMemoryConfig = null;
            }
        });
    }
}
