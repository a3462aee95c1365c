/*
 * Runs the action set by SetOnClick on mouse release, but only when the camera has not moved and
 * the pointer moved at most 10 pixels since the press, so drags do not count as clicks.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlockClick : MonoBehaviour {

    const float MAX_CLICK_SWIPE_DIST = 10f;

    UnityAction action;
    float SwipeDist;
    Vector2 clickLoc;

    private void OnMouseUp()
    {
        if(action != null && CameraMove.CAMERA_MOVED == false && SwipeDist <= MAX_CLICK_SWIPE_DIST)
            action();
    }

    public void SetOnClick(UnityAction action)
    {
        this.action = action;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            clickLoc = Input.mousePosition;
        }
        else if(Input.GetMouseButton(0)) {
            // The distance is updated while the button is held, so OnMouseUp sees the drag length.
            SwipeDist = (clickLoc - new Vector2(Input.mousePosition.x, Input.mousePosition.y)).magnitude;
        }
        else if(Input.GetMouseButtonUp(0)) {
            SwipeDist = 0f;
            }
    }
}
