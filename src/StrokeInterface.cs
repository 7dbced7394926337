using UnityEngine;

/// <summary>
/// What a brush calls on the paint stroke it draws into: start, grow and finish one stroke.
/// </summary>
public interface StrokeInterface
{
    void startNewStroke(Stroke stroke);

    void addToStroke(Stroke stroke, bool isUsingPenTool);

    void checkForAndHandleSingleTap(Stroke stroke);
}
