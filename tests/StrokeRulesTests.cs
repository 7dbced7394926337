/*
 * Checks Stroke's width rules and that colour and glow changes leave the loaded brush material
 * untouched.
 */
using UnityEngine;
using Xunit;

public class StrokeRulesTests
{
    [Fact]
    public void WidthComesFromTheMenuShareOfTheMaximumTimesTheTrigger()
    {
        var stroke = new Stroke(Resources.Load("stroke/brushes/paintersBrush") as Material);

        stroke.changeMenuStrokeWidth(0.5f);
        // A menu share of 0.5 gives a menu width of 0.05, so the maximum is 0.1, and a trigger
        // value of 0.6 gives 0.05 × 0.6 = 0.03.
        stroke.updateWidth(0.6f);

        Assert.Equal(0.03f, stroke.width, 5);
        // A copy keeps the menu width but not the trigger width.
        var copy = new Stroke(stroke);
        Assert.Equal(0.05f, copy.strokeWidthFromMenu, 5);
        Assert.Equal(0f, copy.width);
    }

    [Fact]
    public void ColourAndGlowChangesLeaveTheBrushMaterialAlone()
    {
        var brush = Resources.Load("stroke/brushes/paintersBrush") as Material;
        var stroke = new Stroke(brush);

        // Glow is toggled before the colour change, and the returned material is red and has
        // _EMISSION on. The brush keeps white with no emission, and its original name stays.
        stroke.toggleGlowEffect();
        Material red = stroke.changeColor(Color.red);

        Assert.Equal(Color.red, red.color);
        Assert.True(red.IsKeywordEnabled("_EMISSION"));
        Assert.Equal(Color.white, brush.color);
        Assert.False(brush.IsKeywordEnabled("_EMISSION"));
        Assert.Equal("paintersBrush", stroke.originalMaterialName);
    }
}
