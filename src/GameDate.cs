/*
 * Manages four save slots, each made of a CardSave asset and a CardMoney asset found under
 * Resources plus a JSON file name for each. Load merges every slot's file into its asset through
 * SaveSystem and then runs CardSave.Load with the slot number. Save runs CardSave.Save on each
 * slot before writing all eight assets back to JSON. Slot n in the path fields pairs with slot n
 * in the file name properties.
 */
using UnityEngine;

//存档加载管理类
[System.Serializable]
public class GameDate : ScriptableObject
{
    //卡牌存档Resource路径
    public static string cardSave1ResourcePath = "Card/Save/Save/Save 1";
    public static string cardSave2ResourcePath = "Card/Save/Save/Save 2";
    public static string cardSave3ResourcePath = "Card/Save/Save/Save 3";
    public static string cardSave4ResourcePath = "Card/Save/Save/Save 4";
    //卡牌存档定义
    public static string CardSave1FileName => "CardSave1.json";
    public static string CardSave2FileName => "CardSave2.json";
    public static string CardSave3FileName => "CardSave3.json";
    public static string CardSave4FileName => "CardSave4.json";

    //金钱卡牌存档Resource路径
    public static string cardMoney1ResourcePath = "Card/Save/Money/Money 1";
    public static string cardMoney2ResourcePath = "Card/Save/Money/Money 2";
    public static string cardMoney3ResourcePath = "Card/Save/Money/Money 3";
    public static string cardMoney4ResourcePath = "Card/Save/Money/Money 4";

    //金钱卡牌存档定义
    public static string CardMoney1FileName => "Money1.json";
    public static string CardMoney2FileName => "Money2.json";
    public static string CardMoney3FileName => "Money3.json";
    public static string CardMoney4FileName => "Money4.json";

    //加载与保存数据
    public void Load()
    {
        // A missing file is first created from the asset's current values by SaveSystem, so a
        // first run seeds the four files with the asset contents.
        SaveSystem.LoadFromJsonIntoInstance(CardSave1FileName, Resources.Load<CardSave>(cardSave1ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardSave2FileName, Resources.Load<CardSave>(cardSave2ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardSave3FileName, Resources.Load<CardSave>(cardSave3ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardSave4FileName, Resources.Load<CardSave>(cardSave4ResourcePath));
        Debug.Log("加载成功");
        // Runs after the merge above, so each CardSave.Load(n) sees the file's values;
        // Resources.Load for the same path returns the asset already loaded, which is the object
        // just filled, and the argument is the slot number 1 to 4.
        Resources.Load<CardSave>(cardSave1ResourcePath).Load(1);
        Resources.Load<CardSave>(cardSave2ResourcePath).Load(2);
        Resources.Load<CardSave>(cardSave3ResourcePath).Load(3);
        Resources.Load<CardSave>(cardSave4ResourcePath).Load(4);
        Debug.Log("加载string");

        // Money assets are only merged from JSON; no per-slot load step follows for them.
        SaveSystem.LoadFromJsonIntoInstance(CardMoney1FileName, Resources.Load<CardMoney>(cardMoney1ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardMoney2FileName, Resources.Load<CardMoney>(cardMoney2ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardMoney3FileName, Resources.Load<CardMoney>(cardMoney3ResourcePath));
        SaveSystem.LoadFromJsonIntoInstance(CardMoney4FileName, Resources.Load<CardMoney>(cardMoney4ResourcePath));
        Debug.Log("加载成功");

    }
    public void Save()
    {
        // CardSave.Save() runs before serialization so that its effects on the assets are included
        // in the JSON written below.
        Resources.Load<CardSave>(cardSave1ResourcePath).Save();
        Resources.Load<CardSave>(cardSave2ResourcePath).Save();
        Resources.Load<CardSave>(cardSave3ResourcePath).Save();
        Resources.Load<CardSave>(cardSave4ResourcePath).Save();
        Debug.Log("保存string");
        // SaveByJson reports failure through its bool and the log; these calls continue
        // regardless, so one failed slot does not stop the rest.
        SaveSystem.SaveByJson(CardSave1FileName, Resources.Load<CardSave>(cardSave1ResourcePath));
        SaveSystem.SaveByJson(CardSave2FileName, Resources.Load<CardSave>(cardSave2ResourcePath));
        SaveSystem.SaveByJson(CardSave3FileName, Resources.Load<CardSave>(cardSave3ResourcePath));
        SaveSystem.SaveByJson(CardSave4FileName, Resources.Load<CardSave>(cardSave4ResourcePath));
        Debug.Log("保存成功");

        // Money assets are written as they stand, with no preparing call first.
        SaveSystem.SaveByJson(CardMoney1FileName, Resources.Load<CardMoney>(cardMoney1ResourcePath));
        SaveSystem.SaveByJson(CardMoney2FileName, Resources.Load<CardMoney>(cardMoney2ResourcePath));
        SaveSystem.SaveByJson(CardMoney3FileName, Resources.Load<CardMoney>(cardMoney3ResourcePath));
        SaveSystem.SaveByJson(CardMoney4FileName, Resources.Load<CardMoney>(cardMoney4ResourcePath));
    }

}
