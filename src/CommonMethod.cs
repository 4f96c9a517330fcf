/*
 * Static helpers for random draws, time-based ID strings, a reversible text encoding and splitting
 * a number into characters. RandomInt builds a freshly seeded generator on every call, and both
 * RandomHit overloads and RandomWeightHit draw through it. RandomWeightHit turns its exponent
 * weights into a rates array and hands it to the bucket version of RandomHit. EnCrypt and DeCrypt
 * share the private XOR step and only undo each other when used as a pair.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// 公共方法脚本
/// </summary>
public class CommonMethod
{
    private static readonly string m_strKeyT = "j*%1!@34";
    /// <summary>
    /// 产生一个指定范围的随机数
    /// </summary>
    /// <param name="min">最小数</param>
    /// <param name="max">最大数</param>
    /// <returns>一个随机数</returns>
    public static int RandomInt(int min, int max)
    {
        // Each call seeds its own generator from a Guid hash rather than the default seed.
        System.Random random = new System.Random(System.Guid.NewGuid().GetHashCode());
        // Next excludes its upper bound, so max + 1 makes the range inclusive: RandomInt(1, 100)
        // yields 1 through 100.
        return random.Next(min, max + 1);
    }

    /// <summary>
    /// 计算随机命中
    /// </summary>
    /// <param name="rate">命中的概率</param>
    /// <returns>是否命中</returns>
    public static bool RandomHit(float rate)
    {
        int ri = CommonMethod.RandomInt(1, 100);
        // rate is a fraction. With rate 0.3 a hit needs ri <= 30, which is 30 of the 100 values.
        // Rate 0 never hits and rate 1 always does.
        if (ri <= rate * 100)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 计算所在栏命中
    /// </summary>
    /// <param name="rates">几个等级的概率值，每个概率值之和应为1</param>
    /// <returns>返回所在栏</returns>
    public static int RandomHit(float[] rates)
    {
        int ri = CommonMethod.RandomInt(1, 10000);
        int temp = 0;
        for (int i = 0; i < rates.Length; i++)
        {
            // temp is the running sum of earlier buckets. With rates {0.2, 0.5, 0.3}, ri 1..2000
            // returns 0, 2001..7000 returns 1 and the rest returns 2.
            if (ri <= rates[i] * 10000 + temp)
            {
                return i;
            }
            else
            {
                temp += (int)(rates[i] * 10000);
            }
        }
        // This is reached when the rates sum below 1 and ri lands past them, so that leftover
        // range counts as bucket 0.
        return 0;
    }

    /// <summary>
    /// 获得权重返回值
    /// </summary>
    /// <param name="weight">权重值</param>
    /// <returns>返回计算后的值</returns>
    public static int RandomWeightHit(int min, int max, int weight = 1)
    {
        int total = 0;
        for (int i = min; i <= max; i++)
        {
            // Each value i weighs i^weight, and each term is truncated to int before it is summed.
            total += (int)Math.Pow(i, weight);
        }
        float[] rates = new float[max - min + 1];
        for (int i = min; i <= max; i++)
        {
            // Rates are stored reversed and the chosen index is offset by min. For example, with
            // min 1, max 3 and weight 1, total is 6 and rates is {3/6, 2/6, 1/6}, so the method
            // returns 1, 2 or 3 with those odds and the smallest value is the likeliest.
            rates[max - i] = (float)Math.Pow(i, weight) / total;
        }
        return RandomHit(rates) + min;
    }

    /// <summary>
    /// 获取一个唯一ID
    /// </summary>
    /// <returns>唯一ID</returns>
    public static string GetID()
    {
        // Date and time parts are joined without padding, so 9:05 contributes "95". A Guid hash is
        // then appended, and it may carry a minus sign.
        return DateTime.Now.Year.ToString() +
               DateTime.Now.Month.ToString() +
               DateTime.Now.Day.ToString() +
               DateTime.Now.Hour.ToString() +
               DateTime.Now.Minute.ToString() +
               DateTime.Now.Second.ToString() +
               DateTime.Now.Millisecond.ToString() +
               System.Guid.NewGuid().GetHashCode().ToString();
    }

    //加密
    public static string EnCrypt(string strSource)
    {
        // After the XOR, each byte in the default encoding becomes three decimal digits, so a byte
        // 7 becomes "007" and the output is three times the byte count.
        string strTemp = XOR(strSource);
        byte[] btSource = Encoding.Default.GetBytes(strTemp);
        string strDest = string.Empty;
        foreach (byte bt in btSource)
        {
            strDest += string.Format("{0:D3}", bt);
        }
        return strDest;
    }
    //解密
    public static string DeCrypt(string strDest)
    {
        // A length that is not a multiple of three cannot come from EnCrypt, so an empty string is
        // returned without parsing.
        if (strDest.Length % 3 != 0)
        {

            return string.Empty;
        }
        int num = strDest.Length / 3;
        byte[] btArray = new byte[num];
        for (int i = 0; i < num; i++)
        {
            // Convert.ToByte throws on a triple above 255 or on non-digit characters.
            btArray[i] = Convert.ToByte(strDest.Substring(i * 3, 3));
        }
        string str1 = Encoding.Default.GetString(btArray);
        // XOR with the same key bytes reverses the XOR that EnCrypt applied.
        str1 = XOR(str1);
        return str1;
    }
    //异或运算
    private static string XOR(string strSource)
    {
        // Key bytes come from UTF-16 while the text uses the default encoding, and the key repeats
        // through i % cArr.Length.
        byte[] cArr = Encoding.Unicode.GetBytes(m_strKeyT);
        byte[] bArr = Encoding.Default.GetBytes(strSource);
        for (int i = 0; i < bArr.Length; i++)
        {
            bArr[i] = (byte)(bArr[i] ^ cArr[i % cArr.Length]);
        }
        return Encoding.Default.GetString(bArr);
    }

    /// <summary>
    /// 将数字拆成字符串
    /// </summary>
    /// <param name="number">数字</param>
    /// <returns>返回字符串</returns>
    public static char[] NumberToSingleChar(float number)
    {
        // Formatting follows the current culture, so 3.5 may split around either a dot or a comma.
        return number.ToString().ToCharArray();
    }
}
