/// <summary>
/// Holds the string keys passed to AudioManager.Play, Pause and Stop. Each value must equal an
/// AudioType.Name set in the inspector, or the lookup logs "Audio not found". Some property names
/// differ from their values: AtherButton yields "FoodChoose" and SwitchFood yields "CookChoose".
/// Callers get the value, not the property name.
/// </summary>
public static class AudioName
{
   public static string Start { get;} = "Start";
   public static string Boss1 { get;} = "Boss1";
    public static string Boss2{get;} = "Boss2";
    public static string Boss3 { get;} = "Boss3";
   public static string Success { get; } = "Success";
   public static string Failure { get; } = "Failure";
   public static string ESC { get; } = "ESC";
   public static string Button { get; } = "Button";
   public static string Switch { get; } = "Switch";
   public static string Publish {get; } = "Publish_";
   public static string Abandon {get; } = "Abandon";
   public static string CookCard {get; } = "CookCard";
   public static string FoodCard {get; } = "FoodCard";
   public static string Move {get; } = "Move";
   public static string Buying {get; } = "Buying";
   public static string AtherButton { get; } = "FoodChoose";
   public static string SwitchFood { get; } = "CookChoose";
   public static string CookCardDelate { get; } = "CookCardDelate";
    public static string Win { get; } = "Win";
    public static string Lose { get; } = "Lose";
}
