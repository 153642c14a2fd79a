// Rich-text tags for the console: bold, and bold in a colour.
public static class StringPimp
{
    /// <summary>
    /// Wraps s in bold tags: "hi" becomes &lt;b&gt;hi&lt;/b&gt;.
    /// </summary>
    public static string B(this string s) => "<b>" + s + "</b>";
    public static string B_Red(this string s) => Colored(s, "red");
    public static string B_Orange(this string s) => Colored(s, "orange");
    public static string B_Purple(this string s) => Colored(s, "purple");
    /// <summary>
    /// Salmon and pink use hex codes; the others use colour names.
    /// </summary>
    public static string B_Salmon(this string s) => Colored(s, "#fa8072");
    public static string B_Lime(this string s) => Colored(s, "lime");
    public static string B_Pink(this string s) => Colored(s, "#ff69b4");

    /// <summary>
    /// Puts a colour tag inside bold: Colored("x", "red") gives
    /// &lt;b&gt;&lt;color=red&gt;x&lt;/color&gt;&lt;/b&gt;.
    /// </summary>
    private static string Colored(string s, string color) => "<b><color=" + color + ">" + s + "</color></b>";
}
