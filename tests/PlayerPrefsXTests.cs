/*
 * Checks that PlayerPrefsX writes arrays and vectors into PlayerPrefs and reads them back, falls
 * back to caller-supplied defaults for missing keys, and refuses empty arrays without touching the
 * stored value. All tests share the global preference store, so parallel runs are disabled for the
 * assembly and every test starts from cleared preferences.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerPrefsXTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this wipe runs before every test.
    /// </summary>
    public PlayerPrefsXTests() { PlayerPrefs.DeleteAll(); }

    [Fact]
    public void ArraysAndVectorsReadBackAsSaved()
    {
        Assert.True(PlayerPrefsX.SetIntArray("i", 3, -1, 40));
        Assert.True(PlayerPrefsX.SetFloatArray("f", 1.5f, -0.25f));
        Assert.True(PlayerPrefsX.SetBoolArray("b", true, false, true));
        Assert.True(PlayerPrefsX.SetStringArray("s", "a", "b c"));
        // This overload stores with ',' as the separator, so it must be read back with the same
        // char.
        Assert.True(PlayerPrefsX.SetStringArray("s2", ',', "x", "y"));
        Assert.True(PlayerPrefsX.SetVector3("v3", new Vector3(1, 2, 3)));
        Assert.True(PlayerPrefsX.SetVector2("v2", new Vector3(4, 5, 6)));

        Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("i"));
        // An int array is kept as one string of values joined by '|'.
        Assert.Equal("3|-1|40", PlayerPrefs.GetString("i"));
        Assert.Equal(new[] { 1.5f, -0.25f }, PlayerPrefsX.GetFloatArray("f"));
        Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray("b"));
        Assert.Equal(new[] { "a", "b c" }, PlayerPrefsX.GetStringArray("s"));
        Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("s2", ','));
        Assert.Equal(new Vector3(1, 2, 3), PlayerPrefsX.GetVector3("v3"));
        // Only x and y are kept; a stored 2D vector reads back with z 1.
        Assert.Equal(new Vector3(4, 5, 1), PlayerPrefsX.GetVector2("v2", Vector3.zero));
        // A stored array keeps its own length whatever default size is asked for.
        Assert.Equal(new[] { 3, -1, 40 }, PlayerPrefsX.GetIntArray("i", 0, 5));
    }

    [Fact]
    public void MissingKeysGiveTheDefaults()
    {
        Assert.Empty(PlayerPrefsX.GetIntArray("none"));
        // A missing key returns the fill value repeated to the requested length, here 7 twice.
        Assert.Equal(new[] { 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 2));
        Assert.Equal(new[] { 0.5f }, PlayerPrefsX.GetFloatArray("none", 0.5f, 1));
        Assert.Equal(new[] { true, true, true }, PlayerPrefsX.GetBoolArray("none", true, 3));
        Assert.Equal(new[] { "d", "d" }, PlayerPrefsX.GetStringArray("none", "d", 2));
        Assert.Equal(Vector3.zero, PlayerPrefsX.GetVector3("none"));
        Assert.Equal(new Vector3(9, 9, 9), PlayerPrefsX.GetVector2("none", new Vector3(9, 9, 9)));
    }

    [Fact]
    public void AnEmptyArrayIsNotSavedAndKeepsTheOldValue()
    {
        PlayerPrefsX.SetIntArray("k", 1, 2);
        // Each empty set returns false and writes nothing, so "k" keeps 1, 2 whatever element type
        // was attempted.
        Assert.False(PlayerPrefsX.SetIntArray("k"));
        Assert.False(PlayerPrefsX.SetBoolArray("k"));
        Assert.False(PlayerPrefsX.SetFloatArray("k"));
        Assert.False(PlayerPrefsX.SetStringArray("k"));
        Assert.Equal(new[] { 1, 2 }, PlayerPrefsX.GetIntArray("k"));
        // Because || short-circuits, this passes only when the key is absent and the empty set
        // also returns false. The next line confirms the call created no key.
        Assert.False(PlayerPrefs.HasKey("other") || PlayerPrefsX.SetIntArray("other"));
        Assert.False(PlayerPrefs.HasKey("other"));
    }
}
