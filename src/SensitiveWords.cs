/// <summary>
/// 屏蔽字词：每个字换成一个 '*'
/// </summary>
public class SensitiveWords
{
    private static readonly string[] words = { "操你妈", "他妈的", "傻逼", "王八蛋", "fuck", "shit" };

    public static string CheckSensitiveWords(string text)
    {
        foreach (string word in words)
        {
            // Matching ignores case and keeps length, so FUCK becomes four stars and the text's
            // length is unchanged.
            text = text.Replace(word, new string('*', word.Length), System.StringComparison.OrdinalIgnoreCase);
        }
        return text;
    }
}
