/*
 * Lists every held item that has a default recipe as a selectable book in a table view. Cooking
 * the selected book's recipe is allowed when each of its nonzero ingredients is held at least
 * once. SelectedBook, SelectedRecipe and Materials are all derived from the selected index into
 * the list that RefreshUI rebuilds. __Cook_Cooking opens the result view and then refreshes the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

// 烹饪：选择食谱书（有配方的道具），按默认公式付出材料，得到料理
public class CookingView : ViewController, ITableViewDataSource
{
    public TableViewController Table;

    private List<ItemModel> m_Books = new List<ItemModel>();
    /// <summary>
    /// -1 means nothing is selected. The index is kept across RefreshUI, so afterwards it may point
    /// at a different book or at none.
    /// </summary>
    private int m_Selected = -1;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.ViewPage; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        m_Books = UserModel<ItemModel, ItemConfig>.ListWith(m => RecipeConfig.GetDefaulRecipe(m.config_id) != null);
        Table.Reload();
    }

    public RecipeConfig SelectedRecipe
    {
        get { return SelectedBook == null ? null : RecipeConfig.GetDefaulRecipe(SelectedBook.config_id); }
    }

    // 公式的材料（节点为 0 的不用）
    public List<int> Materials
    {
        get
        {
            var mats = new List<int>();
            RecipeConfig recipe = SelectedRecipe;
            if (recipe == null) return mats;
            foreach (int id in new[] { recipe.item_id1, recipe.item_id2, recipe.item_id3 })
            {
                if (id != 0) mats.Add(id);
            }
            return mats;
        }
    }

    public void OnClickCook()
    {
        RecipeConfig recipe = SelectedRecipe;
        if (recipe == null) return;
        List<int> mats = Materials;
        // This only checks that each ingredient id has a count of at least 1; an id repeated in
        // the recipe is still compared with 1.
        if (mats.Exists(id => ItemModel.GetCount(id) < 1))
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200027));   //资源不足
            return;
        }
        CookModel.CookingItem(recipe.id, recipe.item_recipe, mats);
    }

    public void __Cook_Cooking()
    {
        // The materials and the dish are read before RefreshUI, because RefreshUI rebuilds the
        // book list that the selected index points into.
        List<int> mats = Materials;
        ItemModel dish = ItemModel.Get(SelectedRecipe.Reward.Unit.id);
        Navigation.OpenViewAsync<CookingResultView>(false, ret =>
        {
            (ret as CookingResultView).SetCookingResult(mats, dish);
        });
        RefreshUI();
    }

    public ItemModel SelectedBook
    {
        get { return m_Selected >= 0 && m_Selected < m_Books.Count ? m_Books[m_Selected] : null; }
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return CookBookIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return m_Books.Count;
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        var icon = cell as CookBookIcon;
        icon.SetBook(m_Books[cell.Index]);
        icon.SetSelected(cell.Index == m_Selected);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        m_Selected = cell.Index;
        Table.Reload();
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
}
