// The code's own hidden strings: they stay hidden. Nothing is decoded and no text is put in their place;
// each accessor returns its own name, only so that the code builds.
namespace App.Text
{
    /// <summary>
    /// Accessors exist only for 18, 26, 40, 41 and 48 through 76. The class holds no state, so each
    /// call returns the same constant.
    /// </summary>
    public static class StringDecoder
    {
        public static string GetString18() => "GetString18";
        public static string GetString26() => "GetString26";
        public static string GetString40() => "GetString40";
        public static string GetString41() => "GetString41";
        public static string GetString48() => "GetString48";
        public static string GetString49() => "GetString49";
        public static string GetString50() => "GetString50";
        public static string GetString51() => "GetString51";
        public static string GetString52() => "GetString52";
        public static string GetString53() => "GetString53";
        public static string GetString54() => "GetString54";
        public static string GetString55() => "GetString55";
        public static string GetString56() => "GetString56";
        public static string GetString57() => "GetString57";
        public static string GetString58() => "GetString58";
        public static string GetString59() => "GetString59";
        public static string GetString60() => "GetString60";
        public static string GetString61() => "GetString61";
        public static string GetString62() => "GetString62";
        public static string GetString63() => "GetString63";
        public static string GetString64() => "GetString64";
        public static string GetString65() => "GetString65";
        public static string GetString66() => "GetString66";
        public static string GetString67() => "GetString67";
        public static string GetString68() => "GetString68";
        public static string GetString69() => "GetString69";
        public static string GetString70() => "GetString70";
        public static string GetString71() => "GetString71";
        public static string GetString72() => "GetString72";
        public static string GetString73() => "GetString73";
        public static string GetString74() => "GetString74";
        public static string GetString75() => "GetString75";
        public static string GetString76() => "GetString76";
    }
}
