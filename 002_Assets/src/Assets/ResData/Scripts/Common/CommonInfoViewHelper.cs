/*
 * Static entry points that open the shared info dialogs: a memory view, a trump card view, a prop
 * view or a material source view. OpenAssetInfoView routes a CRUnit or RewardModel by its type to
 * one of the typed openers, and any other type falls through to the prop view. Each opener asks
 * ViewController.Navigation to open the view asynchronously, passing false, and fills the view
 * only inside the callback, once the view instance exists. Most overloads return silently on a
 * null argument. The int and string overloads pass their value on unchecked.
 */
using UnityEngine;

/// <summary>
/// 信息查看窗口工具类
/// </summary>
public class CommonInfoViewHelper
{
    /// <summary>
    /// 打开通用资产查看界面（角色召唤石、召唤石、道具、卡片）
    /// </summary>
    public static void OpenAssetInfoView(CRUnit unit)
    {
        // Memories and trumps open their own dialogs by id. Every other unit type, including any
        // type not listed here, is shown in the prop view with the whole unit.
        if (unit.type == CRUnit.Type.memory)
        {
            OpenMemoryInfoView(unit.id);
        }
        else if (unit.type == CRUnit.Type.trump)
        {
            OpenTrumpInfoView(unit.id);
        }
        else
        {
            OpenPropInfoView(unit);
        }
    }

    /// <summary>
    /// 打开通用资产查看界面（角色召唤石、召唤石、道具、卡片）
    /// </summary>
    public static void OpenAssetInfoView(RewardModel model)
    {
        // Unlike the CRUnit path, a trump reward is looked up by its uuid rather than its id,
        // while a memory reward still uses id.
        switch (model.type)
        {
            case RewardType.memory:
                OpenMemoryInfoView(model.id);
                break;
            case RewardType.trump:
                OpenTrumpInfoView(model.uuid);
                break;
            default:
                OpenPropInfoView(model);
                break;
        }
    }

    /// <summary>
    /// 打开道具来源界面
    /// </summary>
    public static void OpenPropSourceView(ItemConfig config)
    {
        // A null config opens nothing, so no empty MaterialView is shown.
        if (config == null)
            return;
        // The callback runs once the view is ready. The result is cast with as, so it relies on
        // the opened view being a MaterialView.
        ViewController.Navigation.OpenViewAsync<MaterialView>(false, (ret) =>
        {
            MaterialView view = ret as MaterialView;
            view.SetMaterial(config);
        });
    }
    /// <summary>
    /// 打开通用物品信息界面
    /// </summary>
    public static void OpenPropInfoView(CRUnit unit)
    {
        if (unit == null)
            return;
        // The unit is captured by the lambda and applied only after the asynchronous open
        // completes, so changes to it before then are what the view shows.
        ViewController.Navigation.OpenViewAsync<CommonPropInfoView>(false, (ret) =>
        {
            CommonPropInfoView view = ret as CommonPropInfoView;
            view.SetInfo(unit);
        });
    }

    /// <summary>
    /// 打开通用物品信息界面
    /// </summary>
    public static void OpenPropInfoView(RewardModel model)
    {
        if (model == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonPropInfoView>(false, (ret) =>
        {
            CommonPropInfoView view = ret as CommonPropInfoView;
            view.SetInfo(model);
        });
    }

    /// <summary>
    /// 打开通用物品信息界面
    /// </summary>
    public static void OpenPropInfoView(ItemConfig config)
    {
        if (config == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonPropInfoView>(false, (ret) =>
        {
            CommonPropInfoView view = ret as CommonPropInfoView;
            view.SetInfo(config);
        });
    }

    /// <summary>
    /// 打开通用物品信息界面
    /// </summary>
    public static void OpenPropInfoView(ItemModel model)
    {
        if (model == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonPropInfoView>(false, (ret) =>
        {
            CommonPropInfoView view = ret as CommonPropInfoView;
            view.SetInfo(model);
        });
    }

    /// <summary>
    /// 打开通用卡片信息界面
    /// </summary>
    public static void OpenTrumpInfoView(string uid)
    {
        // The uid goes through without checks, and CommonTrumpInfoView resolves it to a
        // TrumpModel, so this path can light the star row.
        ViewController.Navigation.OpenViewAsync<CommonTrumpInfoView>(
      false,
      (ret) => {
          CommonTrumpInfoView view = ret as CommonTrumpInfoView;
          view.SetInfo(uid);
      });
    }

    /// <summary>
    /// 打开通用卡片信息界面
    /// </summary>
    public static void OpenTrumpInfoView(int id)
    {
        // The view resolves the id to a TrumpConfig and shows it without a model, so its stars
        // stay hidden.
        ViewController.Navigation.OpenViewAsync<CommonTrumpInfoView>(
      false,
      (ret) => {
          CommonTrumpInfoView view = ret as CommonTrumpInfoView;
          view.SetInfo(id);
      });
    }

    /// <summary>
    /// 打开通用卡片信息界面
    /// </summary>
    public static void OpenTrumpInfoView(TrumpConfig cfg)
    {
        // Opening from a config shows the card's stats and skills but no stars, because stars are
        // only lit from a TrumpModel.
        if (cfg == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonTrumpInfoView>(
      false,
      (ret) => {
          CommonTrumpInfoView view = ret as CommonTrumpInfoView;
          view.SetInfo(cfg);
      });
    }

    /// <summary>
    /// 打开通用卡片信息界面
    /// </summary>
    public static void OpenTrumpInfoView(TrumpModel model)
    {
        if (model == null)
            return;
        // This is the only trump opener that ends in the model overload, which applies the config
        // and then lights one star per star level.
        ViewController.Navigation.OpenViewAsync<CommonTrumpInfoView>(
      false,
      (ret) => {
          CommonTrumpInfoView view = ret as CommonTrumpInfoView;
          view.SetInfo(model);
      });
    }

    /// <summary>
    /// 打开通用召唤石信息界面
    /// </summary>
    public static void OpenMemoryInfoView(int id)
    {
        // The id is passed unchecked and resolved by CommonMemoryInfoView itself.
        ViewController.Navigation.OpenViewAsync<CommonMemoryInfoView>(
       false,
       (ret) => {
           CommonMemoryInfoView view = ret as CommonMemoryInfoView;
           view.SetInfo(id);
       });
    }

    /// <summary>
    /// 打开通用召唤石信息界面
    /// </summary>
    public static void OpenMemoryInfoView(MemoryConfig cfg)
    {
        // Like the other config overloads, a null config returns before any view is opened.
        if (cfg == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonMemoryInfoView>(
       false,
       (ret) => {
           CommonMemoryInfoView view = ret as CommonMemoryInfoView;
           view.SetInfo(cfg);
       });
    }

    /// <summary>
    /// 打开通用召唤石信息界面
    /// </summary>
    public static void OpenMemoryInfoView(MemoryModel model)
    {
        if (model == null)
            return;
        ViewController.Navigation.OpenViewAsync<CommonMemoryInfoView>(
       false,
       (ret) => {
           CommonMemoryInfoView view = ret as CommonMemoryInfoView;
           view.SetInfo(model);
       });
    }
}
