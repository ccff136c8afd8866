/*
 * Tells a long press from a click on an NGUI object. Holding past defaultLongTapDuration runs
 * onLongTap once and suppresses the click that follows the release. Dragging past the camera's
 * click threshold cancels the long-press timer.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class UILongTap : MonoBehaviour
{
    private float _startTapTime;
    private bool _pressed;
    private bool _longTapFired;

    public float defaultLongTapDuration = 1f;
    public List<EventDelegate> onLongTap = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [UsedImplicitly]
    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            // Extra press-down events while already pressed don't restart the timer.
            if (!_pressed)
            {
                _startTapTime = Time.time;
                _pressed = true;
                _longTapFired = false;
            }

        }
        else
        {

            _pressed = false;
        }

    }

    [UsedImplicitly]
// ReSharper disable once UnusedMember.Local
    private void OnClick()
    {
        // _longTapFired is reset only on the next press-down, so only the click right after a long
        // tap is dropped.
        if (_longTapFired) return;
        EventDelegate.Execute(onClick);
    }

    [UsedImplicitly]
    private void OnDrag(Vector2 delta)
    {
        if (UICamera.current != null && UICamera.current.touchClickThreshold < delta.magnitude)
        {
            _pressed = false;
        }
    }

    [UsedImplicitly]
    private void Update()
    {
        // With a 1 s duration, a press at t = 5.0 fires on the first frame after t = 6.0; clearing
        // _pressed makes it fire once.
        if (_pressed && Time.time - _startTapTime > defaultLongTapDuration)
        {
            EventDelegate.Execute(onLongTap);
            _pressed = false;
            _longTapFired = true;
        }
    }
}
