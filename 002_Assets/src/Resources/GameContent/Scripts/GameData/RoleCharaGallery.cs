/*
 * Profile text of one role for its gallery page: name, cv, and liked and disliked food, plant,
 * colour and thing. It also holds voice entries, location and background, story fields, and an
 * update_show flag with a picture id.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class RoleCharaGalleryConfig : ConfigModel<RoleCharaGalleryConfig>
{
    public int role_id;
    public string role_name;
    public string cv;
    public string like_food;
    public string like_plant;
    public string like_colour;
    public string like_thing;
    public string hate_food;
    public string hate_plant;
    public string hate_colour;
    public string hate_thing;
    public string voice_get;
    public string voice1;
    public string voice_eup;
    public string voice2;
    public string location;
    public string role_bg;
    public string looks;
    public string character;
    public string experience;
    public string dream;
    public string likes;
    public string synopsis;
    public int update_show;
    public string update_picture_ID;
}
