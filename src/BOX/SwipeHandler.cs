/*
 * Turns one-finger swipes into MoveCommands. Update advances its own clock and passes only the
 * first touch to HandleTouch. HandleTouch records the time and position on Began, and on Ended
 * returns a command when the gesture was shorter than 0.5 s and longer than 50 pixels. The
 * direction is picked by the diagonal quadrant of the movement, e.g. an up-left swipe gives
 * (0,0,-1,180), the same as the W key.
 */
using UnityEngine;

namespace BOX {
    /// <summary>
    /// Oyunda kullanılan android/ios cihazlarının dokunmatik ekran özelliğini
    /// açıklamaları verilmiş methodlar içerisine dönüştüren sınıf
    /// oyun mecanigi swipeler üzerine uyarlandığı için, iOS üzerinde 
    /// test edilirken sürükle bırak yapıp komut bırakmak gerekiyor
    /// </summary>
    public class SwipeHandler {
        const float MAX_CLICK_SWIPE_DIST = 10f;
        const float MIN_SWIPE_DIST = 50f;
        const float MAX_SWIPE_TIME = 0.5f;

        Vector2 fingerStartPos = Vector2.zero;

        float fingerStartTime;
        bool isSwipe;

        /// <summary>
        /// Built from the dTime values passed in, so gesture times are measured on the caller's
        /// clock.
        /// </summary>
        float timeSinceStart;

        public MoveCommand Update(float dTime) {
            timeSinceStart += dTime;
            if (Input.touchCount > 0) {
                // Returns inside the first iteration, so any other touches are ignored.
                foreach (Touch touch in Input.touches) {
                    GenericTouch gTouch = new GenericTouch();
                    gTouch.phase = touch.phase;
                    gTouch.position = touch.position;
                    return HandleTouch(gTouch);
                }
            }
            return null;
        }

        private MoveCommand HandleTouch(GenericTouch touch) {
            switch (touch.phase) {
                case TouchPhase.Began:
                    isSwipe = true;
                    fingerStartTime = timeSinceStart; 
                    fingerStartPos = touch.position;
                    break;
                case TouchPhase.Canceled:
                    // A cancelled touch clears isSwipe, so a later Ended cannot produce a command
                    // from it.
                    isSwipe = false;
                    break;
                case TouchPhase.Ended:
                    float gestureTime = timeSinceStart - fingerStartTime;
                    float gestureDist = (touch.position - fingerStartPos).magnitude;

                    if (isSwipe && gestureTime < MAX_SWIPE_TIME && gestureDist > MIN_SWIPE_DIST) {
                        Vector2 direction = touch.position - fingerStartPos;

                        if (direction.x < 0f && direction.y > 0f) { // north
                            return new MoveCommand(CommandType.MOVE, 0, 0, -1, 180);
                        }
                        else if (direction.x > 0f && direction.y > 0f) { // east
                            return new MoveCommand(CommandType.MOVE, -1, 0, 0, 270);
                        }
                        else if (direction.x > 0f && direction.y < 0f) {  // south
                            return new MoveCommand(CommandType.MOVE, 0, 0, 1, 0);
                        }
                        else { // west
                            return new MoveCommand(CommandType.MOVE, 1, 0, 0, 90);
                        }
                    }
                    break;
            }
            return null;
        }

        struct GenericTouch { 
            public TouchPhase phase;
            public Vector2 position;
        }
    }
}
