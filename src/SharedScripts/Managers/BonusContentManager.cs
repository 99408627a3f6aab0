public static class BonusContentManager
{
    public static void SaveClip(int id, string clipName)
    {
    }

    public static void SaveImage(int width, int height, string imageName)
    {
    }
}
