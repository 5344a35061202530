/*
 * Town view controller that exposes the tilemap layers, the level-up effect object and the build
 * and design menus as inspector references; Start does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TilemapView : ViewController
{
    public TilemapLayers Layers;
    public GameObject TownLvupEffect;
    public BuildMenus BuildMenus;
    public TilemapDesignMenus DesignMenus;

    //触摸开始位置
    private Vector2 _startPosition;
    //视野开始位置
    private Vector3 _startTileViewPosition;
    //当前选中的建筑
    private BuildingUnit _selectBuilding;
    //-1为未选中,大于0为选中开始时间
    private float _buildingSelectTime = -1f;

    // Use this for initialization
    void Start()
    {

    }

}
