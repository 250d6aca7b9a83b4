/// <summary>
/// Holds the chosen language, "RU" or "EN", for every scene.
/// </summary>
public static class GameManager
{
    public static string LANGUAGE = "RU";

    public static void ChangeLanguage(string language)
    {
        LANGUAGE = language;
    }
}
