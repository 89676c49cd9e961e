/*
 * Resource folder prefixes that are joined with a resource name when loading; the armory loads
 * weapon icons from uiSprite.
 */
using UnityEngine;



public class ObjPath
{
    public const string enemy = "Prefabs/Enemy/";
    public const string terrain = "Prefabs/Terrain/";
    public const string effect = "Prefabs/Effect/";
    public const string box = "Prefabs/Box/";
    public const string uiSprite = "Tex/UI/";
    public const string model = "Prefabs/Mode/";
}
