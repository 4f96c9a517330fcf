/*
 * These tests exercise static helpers in GameData, CommonMethod and CommonFunction: encoded
 * storage, check codes, random ranges, encryption and guide order. Stored reads GameData's private
 * static strings, so the encoded form can be checked directly. Static guide state is put back at
 * the end.
 */
using System.Linq;
using System.Reflection;
using CommonDll;
using UnityEngine;
using Xunit;

// CommonMethod and GameData, and the protocol library they rest on.
public class UtilityTests
{
    static string Stored(string field) => (string)typeof(GameData).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

    [Fact]
    public void GameDataKeepsOilIngotsAndDistanceOnlyEncoded()
    {
        GameData.SetOil(37);
        GameData.SetIngot(1205);
        GameData.SetCurrentRecord(812.5);

        Assert.Equal(37, GameData.GetOil());
        Assert.Equal(1205, GameData.GetIngot());
        Assert.Equal(812.5, GameData.GetCurrentRecord());
        // The stored strings must not contain the plain digits.
        Assert.DoesNotContain("37", Stored("oil"));
        Assert.DoesNotContain("1205", Stored("ingot"));
        Assert.DoesNotContain("812", Stored("currentRecord"));
        // Decoding the stored oil with mode 1 and GameData.key gives back "37".
        Assert.Equal("37", CommonFunction.GameCtrol2(1, Stored("oil"), GameData.key));
    }

    [Fact]
    public void CheckCodeFollowsTheDistance()
    {
        string a = "1234", b = "1235";
        // The same distance gives the same code, a one-digit change gives a different code, and
        // the ref argument is left unchanged.
        Assert.Equal(CommonFunction.GameCtrol2(ref a), CommonFunction.GameCtrol2(ref a));
        Assert.NotEqual(CommonFunction.GameCtrol2(ref a), CommonFunction.GameCtrol2(ref b));
        Assert.Equal("1234", a);
    }

    [Fact]
    public void RandomRangesAndWeightsStayInBounds()
    {
        var ints = Enumerable.Range(0, 2000).Select(_ => CommonMethod.RandomInt(1, 3)).ToList();
        Assert.Equal(new[] { 1, 2, 3 }, ints.Distinct().OrderBy(i => i));
        // Chance 1 hits in all 50 draws and chance 0 in none; weights {0, 1} always pick index 1.
        Assert.True(Enumerable.Range(0, 50).All(_ => CommonMethod.RandomHit(1f)));
        Assert.True(Enumerable.Range(0, 50).All(_ => !CommonMethod.RandomHit(0f)));
        Assert.Equal(1, CommonMethod.RandomHit(new[] { 0f, 1f }));
        // 权重反向：小值更常见
        var weights = Enumerable.Range(0, 3000).Select(_ => CommonMethod.RandomWeightHit(1, 3)).ToList();
        // Over 3000 draws, 1 must come up more often than 3.
        Assert.True(weights.Count(w => w == 1) > weights.Count(w => w == 3));
        Assert.All(weights, w => Assert.InRange(w, 1, 3));
    }

    [Fact]
    public void IdsCryptAndDigits()
    {
        Assert.NotEqual(CommonMethod.GetID(), CommonMethod.GetID());
        string secret = CommonMethod.EnCrypt("moto runner");
        // Encrypted text has a length divisible by 3; the length-2 input "12" decrypts to an empty
        // string.
        Assert.Equal(0, secret.Length % 3);
        Assert.Equal("moto runner", CommonMethod.DeCrypt(secret));
        Assert.Equal(string.Empty, CommonMethod.DeCrypt("12"));
        Assert.Equal(new[] { '1', '2', '.', '5' }, CommonMethod.NumberToSingleChar(12.5f));
    }

    [Fact]
    public void FirstOpenOnceAndGuidCheckOrder()
    {
        Engine.Reset();
        // The first read after a reset is true and the next is false.
        Assert.True(GameData.isFirstOpen);
        Assert.False(GameData.isFirstOpen);

        // With StartGame as the current guide, Control_Time passes while Control_Speed and
        // StartGame do not.
        GameData.currentGuid = enGuid.StartGame;
        Assert.True(GameData.GuidCheck(enGuid.Control_Time));
        Assert.False(GameData.GuidCheck(enGuid.Control_Speed));
        Assert.False(GameData.GuidCheck(enGuid.StartGame));
        GameData.currentGuid = enGuid.NULL;
    }
}
