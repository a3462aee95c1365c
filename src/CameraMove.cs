/*
 * Lets the player drag the camera horizontally across the level select map, with gliding inertia
 * after release and limits on x. It sets the static CAMERA_MOVED flag while a drag moves the
 * camera noticeably, and clears it on release.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public static bool CAMERA_MOVED = false;

    private float PAN_SPEED = 0.2f;
    private float FRICTION_COEFFICIENT = 0.1f;
    private float MOVEMENT_DIFF_CUTOFF = 0.001f;
    private float MAX_X = 47.5f;
    private float MIN_X = 16.5f;

    private Vector2 mouseLoc;
    private float movementDiff;

    void Update(){

        if(BOX.Main.DebugMode)
        {
            return;
        }

        if(!BOX.Main.instance.GetLevelSelect().IsVisible())
        {
            return;
        }

        if(Input.GetMouseButtonDown(0)){
            mouseLoc = Input.mousePosition;
        }
        else if(Input.GetMouseButton(0)){
            Vector2 curLoc = Input.mousePosition;
            // Both the x and the y change count toward the pan, so vertical drags also scroll. A
            // drag from (100,200) to (130,190) gives 20, which moves the camera 20 × 0.2 ×
            // deltaTime.
            movementDiff = (curLoc.x + curLoc.y) - (mouseLoc.x + mouseLoc.y);

            Vector3 newLocation = Camera.main.transform.position + new Vector3(movementDiff * PAN_SPEED * Time.deltaTime, 0, 0);
            if(newLocation.x > MAX_X){
                newLocation.x = MAX_X;
            }
            else if(newLocation.x < MIN_X){
                newLocation.x = MIN_X;
            }

            // The threshold works out to 0.001 × 100 = 0.1 world units in one frame.
            if(Mathf.Abs(Camera.main.transform.position.x - newLocation.x) > MOVEMENT_DIFF_CUTOFF * 100.0f){
                CAMERA_MOVED = true;
            }

            Camera.main.transform.position = newLocation;

            // Resetting the anchor keeps each frame's difference relative to the previous frame,
            // not to where the press began.
            mouseLoc = curLoc;
        }
        else if(Input.GetMouseButtonUp(0)){
            CAMERA_MOVED = false;
        }
        else if(Mathf.Abs(movementDiff) > MOVEMENT_DIFF_CUTOFF){
            movementDiff -= movementDiff * FRICTION_COEFFICIENT;
            Camera.main.transform.position += new Vector3(movementDiff * PAN_SPEED * Time.deltaTime, 0, 0);

            AdjustCamera();
        }

    }

    public void AdjustCamera(){
        Vector3 camPos = Camera.main.transform.position;
        if(camPos.x > MAX_X){
            camPos.x = MAX_X;
        }
        else if(camPos.x < MIN_X){
            camPos.x = MIN_X;
        }

        Camera.main.transform.position = camPos;
    }
}
