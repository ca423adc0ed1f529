/*
 * Turns one touch or mouse drag into a horizontal steering value for the level's player. A press
 * stores where it started and which pointer made it, then notifies the player. Drags from that
 * same pointer send the player the horizontal offset, scaled against screen width. Releasing
 * clears the pointer so a new press can begin. Input is ignored while the level has no player.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class PlayerInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public LevelManager levelManager;
    [Range(0.0f, 1.0f)] public float screenDragRatio = 0.7f;

    private Vector2 startPos;
    private Vector2 curPos;
    private int totalPointers = 0;
    /// <summary>
    /// -1 means no pointer is being tracked, so drag and release events are ignored until a press
    /// sets a real ID.
    /// </summary>
    private int pointerID = -1;
    private float panelWidth;
    private float panelHeight;

    private void Awake()
    {
        // Uses the display's resolution, not the size of the game view.
        panelWidth = Screen.currentResolution.width;
        panelHeight = Screen.currentResolution.height;
    }

    private void Update()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Only one pointer is tracked at a time; a second finger pressing while one is down is
        // ignored.
        if (totalPointers > 0 || levelManager.player == null)
            return;

        startPos = data.position;
        totalPointers++;
        pointerID = data.pointerId;
        levelManager.player.OnPointerDown();

    }

    public void OnDrag(PointerEventData data)
    {
        if (data.pointerId != pointerID || levelManager.player == null)
            return;

        curPos = data.position;
        levelManager.player.OnPointerDrag(GetRatioX());
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (data.pointerId != pointerID || levelManager.player == null)
            return;

        curPos = data.position;
        pointerID = -1;
        totalPointers--;
    }

    public float GetRatioX()
    {
        float dragDist = panelWidth * screenDragRatio;
        // With panelWidth 1000 and screenDragRatio 0.7, dragDist is 700; a 350-pixel drag to the
        // right gives 350 / 700 * 2 = 1.0, and a drag to the left gives a negative ratio.
        float ratio = (curPos.x - startPos.x) / dragDist * 2;

        return ratio;
    }
}
