/*
 * Exercises the display and utility classes by building each object through Build, driving its
 * public setters and asserting the resulting child sprite names, local positions, widths, scales
 * or sorting values. Sprites reads children in hierarchy order, so every expected array lists
 * places in child order rather than reading order. The UniLinq tests construct OrderedSequence and
 * Lookup directly, without a scene, to check stable multi-key ordering and the handling of null
 * and missing keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The library parts: digit displays, TransformExtension, SortingLayer and UniLinq.</summary>
public class LibraryTests
{
    /// <summary>
    /// Runs the factory inside Host.Load and returns whatever the callback assigned to made; if the
    /// callback never runs, the result is default(T).
    /// </summary>
    static T Build<T>(System.Func<T> build)
    {
        T made = default(T);
        Host.Load(() => made = build());
        return made;
    }

    /// <summary>
    /// Collects the spriteName of each direct child's UISprite in child order.
    /// </summary>
    static string[] Sprites(Component display)
    {
        return display.transform.Cast<Transform>().Select(t => t.GetComponent<UISprite>().spriteName).ToArray();
    }

    [Fact]
    public void NumberFillsFromTheOnesDigitClearsTheRestAndStopsAtItsMaximum()
    {
        var number = Build(() => SceneKit.Digits<Number>("n", null, 4));
        // With four places, 42 puts the ones digit 2 in child 0 and the tens digit 4 in child 1,
        // and the unused higher places show clear.
        number.setNumber(42);
        Assert.Equal(new[] { "num_2", "num_4", "clear", "clear" }, Sprites(number));
        // 123456 exceeds four places, so every place shows 9 and the display stops at 9999.
        number.setNumber(123456);
        Assert.Equal(new[] { "num_9", "num_9", "num_9", "num_9" }, Sprites(number));
        // setCount pads with num_0 instead of clear, so 7 becomes 7, 0, 0, 0.
        number.setCount(7);
        Assert.Equal(new[] { "num_7", "num_0", "num_0", "num_0" }, Sprites(number));
        // Each place steps 22 units left, so the ones digit sits rightmost at x 0.
        Assert.Equal(new[] { 0f, -22f, -44f, -66f }, number.transform.Cast<Transform>().Select(t => t.localPosition.x));
    }

    [Fact]
    public void NumberRightFillsInReadingOrderButCountsLikeNumber()
    {
        var number = Build(() => SceneKit.Digits<NumberRight>("n", null, 4));
        // Here 42 reads 4 then 2 in child order, and the children step 22 units right, so the
        // digits read left to right.
        number.setNumber(42);
        Assert.Equal(new[] { "num_4", "num_2", "clear", "clear" }, Sprites(number));
        Assert.Equal(new[] { 0f, 22f, 44f, 66f }, number.transform.Cast<Transform>().Select(t => t.localPosition.x));
        // setCount still lays the ones digit first and zero-pads, giving the same 2, 4, 0, 0 order
        // that Number uses.
        number.setCount(42);
        Assert.Equal(new[] { "num_2", "num_4", "num_0", "num_0" }, Sprites(number));
    }

    [Fact]
    public void SavingNumberLaysOutItsDrawnDigitsAroundThePivot()
    {
        var saving = Build(() =>
        {
            var s = SceneKit.Digits<SavingNumber>("s", null, 5);
            SceneKit.Set(s, "pivot", SavingNumber.Pivot.Center);
            return s;
        });
        // Five slots would sit at 0, -22, -44, -66 and -88. Under the Center pivot, the three
        // drawn digits shift by +22 to centre their 44-unit span, landing at 22, 0 and -22, while
        // the undrawn slots keep -66 and -88.
        saving.setNumber(123);
        Assert.Equal(new[] { "num_3", "num_2", "num_1", "clear", "clear" }, Sprites(saving));
        Assert.Equal(new[] { 22f, 0f, -22f, -66f, -88f }, saving.transform.Cast<Transform>().Select(t => t.localPosition.x));
        // Two drawn digits shift by half a step, 11, landing at 11 and -11, and slot 2 returns to
        // its base of -44.
        saving.setNumber(45);
        Assert.Equal(new[] { 11f, -11f, -44f, -66f, -88f }, saving.transform.Cast<Transform>().Select(t => t.localPosition.x));
    }

    [Fact]
    public void TimerNumberShowsHoursMinutesAndSeconds()
    {
        var timer = Build(() => SceneKit.Timer("t", null));
        // 3725 seconds is 1 h 2 min 5 s, drawn as one hour digit, a time_c separator, two minute
        // digits, another separator and two second digits.
        timer.setNumber(3725);
        Assert.Equal("time_1 time_c time_0 time_2 time_c time_0 time_5", string.Join(" ", Sprites(timer)));
        // 59 seconds keeps the single hour digit and zero-pads the minutes.
        timer.setNumber(59);
        Assert.Equal("time_0 time_c time_0 time_0 time_c time_5 time_9", string.Join(" ", Sprites(timer)));
    }

    [Fact]
    public void BadgeNumberWidensForTwoDigitsAndSkipsAnUnchangedNumber()
    {
        BadgeNumber badge = null;
        Number count = null;
        UISprite back = null;
        Build(() =>
        {
            var go = SceneKit.Obj("b", null);
            count = SceneKit.Digits<Number>("c", go.transform, 2);
            back = go.AddComponent<UISprite>();
            return badge = SceneKit.Add<BadgeNumber>(go, "myNum", count, "myTrans", count.transform, "badge", back);
        });
        // After 0 the background still reads its starting width of 100.
        badge.setBadgeNumber(0);
        Assert.Equal(100, back.width);
        // Two digits give width 44 and shift the digit children 6 units to either side of the
        // centre. One digit gives 34, so the second digit adds 10.
        badge.setBadgeNumber(12);
        Assert.Equal(44, back.width);
        Assert.Equal(new[] { 6f, -6f }, count.transform.Cast<Transform>().Select(t => t.localPosition.x));
        badge.setBadgeNumber(3);
        Assert.Equal(34, back.width);
        Assert.Equal(new[] { "num_3", "clear" }, Sprites(count));
    }

    [Fact]
    public void TransformExtensionChangesOnlyTheNamedParts()
    {
        var (parent, child) = Build(() =>
        {
            var p = SceneKit.Obj("p", null, 10, 20);
            return (p.transform, SceneKit.Obj("c", p.transform, 1, 2).transform);
        });
        child.positionXY(5, 6);
        Assert.Equal(new Vector3(-5, -14, 0), child.localPosition);
        // Only x and y are added; the 9 in z is ignored, so the world position moves from (5, 6)
        // to (6, 7, 0).
        child.addLocalPositionXY(new Vector3(1, 1, 9));
        Assert.Equal(new Vector3(6, 7, 0), child.position);
        child.localScale = new Vector3(-2, 3, 1);
        // Facing x negative-false makes the x scale positive, turning -2 into 2 while y and z
        // stay.
        child.setDirectionX(false);
        Assert.Equal(new Vector3(2, 3, 1), child.localScale);
        child.setDirectionX(true);
        // Sets the x and y scales to a magnitude of 4, with x positive after setDirectionX(true),
        // and leaves z at 1.
        child.setScaleKeepDirectionX(-4);
        Assert.Equal(new Vector3(4, 4, 1), child.localScale);
        child.eulerAngles = new Vector3(0, 30, 45);
        // turnRotateX(true) sets the x angle to 180 and keeps y and z; the later
        // turnRotateY(false) leaves all three angles at zero.
        child.turnRotateX(true);
        Assert.Equal(new Vector3(180, 30, 45), child.eulerAngles);
        child.turnRotateY(false);
        Assert.Equal(Vector3.zero, child.eulerAngles);
        child.localPositionXYZ(0, 0, 5);
        // One step from local y 0 toward 30 lands at 10, a third of the way; the z of 5 set just
        // before reads 0 afterwards.
        child.localLerpMoveY(30);
        Assert.Equal(10f, child.localPosition.y, 3);
        Assert.Equal(0f, child.localPosition.z);
        Assert.Equal(new Vector3(10, 20, 0), parent.position);
    }

    [Fact]
    public void SortingLayerAppliesToEveryRendererOfItsObject()
    {
        var layer = Build(() =>
        {
            var go = SceneKit.Obj("r", null);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<SpriteRenderer>();
            // Both SpriteRenderers on the object pick up the configured layer name and order.
            return SceneKit.Add<SortingLayer>(go, "layerName", "Front", "orderInLayer", 3);
        });
        Assert.All(layer.GetComponents<Renderer>(), r => Assert.Equal(("Front", 3), (r.sortingLayerName, r.sortingOrder)));
        // The property setters reapply the values to every renderer at once.
        layer.LayerName = "Back";
        layer.OrderInLayer = -1;
        Assert.All(layer.GetComponents<Renderer>(), r => Assert.Equal(("Back", -1), (r.sortingLayerName, r.sortingOrder)));
    }

    [Fact]
    public void UniLinqOrdersByEveryKeyAndKeepsTiesInSourceOrder()
    {
        var source = new[] { "b2", "a9", "b1", "a3", "c1", "a1" };
        // Sorting descending by first letter keeps equal keys in source order, so b2 stays before
        // b1 and a9 before a3 and a1.
        var byLetter = new UniLinq.OrderedSequence<string, char>(source, s => s[0], null, UniLinq.SortDirection.Descending);
        Assert.Equal(new[] { "c1", "b2", "b1", "a9", "a3", "a1" }, byLetter.ToArray());
        // The secondary key only reorders ties from the first key, with ascending digits within
        // each letter.
        var thenDigit = byLetter.CreateOrderedEnumerable(s => s[1], null, false);
        Assert.Equal(new[] { "c1", "b1", "b2", "a1", "a3", "a9" }, thenDigit.ToArray());
        // Every string has length 2, so a stable sort returns the source unchanged.
        var byLength = new UniLinq.OrderedSequence<string, int>(source, s => s.Length, null, UniLinq.SortDirection.Descending);
        Assert.Equal(source, byLength.ToArray());
    }

    [Fact]
    public void UniLinqLookupHasANullGroupFirstAndAnEmptyGroupForMissingKeys()
    {
        var groups = new Dictionary<string, List<int>>(System.StringComparer.OrdinalIgnoreCase) { { "a", new List<int> { 1, 2 } } };
        var lookup = new UniLinq.Lookup<string, int>(groups, new[] { 9 });
        // The count of 2 covers the null group plus "a"; the dictionary's case-insensitive
        // comparer lets "A" find "a".
        Assert.Equal(2, lookup.Count);
        Assert.Equal(new[] { 1, 2 }, lookup["A"]);
        Assert.Equal(new[] { 9 }, lookup[null]);
        // A missing key yields an empty sequence instead of throwing.
        Assert.Empty(lookup["z"]);
        Assert.True(lookup.Contains(null) && lookup.Contains("a") && !lookup.Contains("z"));
        Assert.Equal(new string[] { null, "a" }, lookup.Select(g => g.Key));
        // The selector also runs for the null group and substitutes "9" for its key, so the null
        // group appears first.
        Assert.Equal(new[] { "9:1", "a:2" }, lookup.ApplyResultSelector((k, e) => (k ?? "9") + ":" + e.Count()));
        Assert.False(new UniLinq.Lookup<string, int>(groups, null).Contains(null));
    }
}
