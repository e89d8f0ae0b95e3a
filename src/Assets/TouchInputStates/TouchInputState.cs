/*
 * A small state machine turns mouse (M_) or touch (T_) input into block taps, square taps and
 * camera movement. Each frame's handleInput gets the CameraControls and returns null to keep the
 * current state, or a newly built state to switch to. The default states detect presses and
 * releases and keep the camera gliding by swipeMomentum. The drag and pinch states pan by the
 * ground offset from a start point and feed that offset into momentum. They record that start
 * point and clear swipeMomentum in enterState, so it must run before their first handleInput.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace Assets.TouchInputStates
{
    /// <summary>
    /// Base state that does nothing; subclasses override only the hooks they need.
    /// </summary>
    class InputState
    {
        public InputState()
        {
        }
        /// <summary>
        /// Null is the "no transition" result that every state returns while it stays active.
        /// </summary>
        public virtual InputState handleInput(CameraControls controls)
        {
            return null;
        }
        public virtual void enterState(CameraControls controls)
        {
        }
        public virtual void exitState(CameraControls controls)
        {
        }
    }

    class M_DefaultInputState : InputState
    {
        /// <summary>
        /// Reassigned to isOverUI at the end of every call, so at mouse-up it tells whether the
        /// pointer was over UI on the previous frame.
        /// </summary>
        bool wasOverUI;
        /// <summary>
        /// Screen position at the last press, used to measure how far the held mouse has moved.
        /// </summary>
        Vector3 lastMousePos;

        public M_DefaultInputState() : base()
        {
        }

        public override InputState handleInput(CameraControls controls)
        {
            RaycastHit hit = new RaycastHit();
            // Queried every frame, not just on press, so the end-of-call assignment keeps
            // wasOverUI one frame behind.
            var isOverUI = EventSystem.current.IsPointerOverGameObject();

            if (Input.GetMouseButtonDown(0))
            {
                
                wasOverUI = false;
                if (!isOverUI)
                {
                    var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {

                        DiggableBlock block = hit.collider.GetComponent<DiggableBlock>();
                        if (block != null)
                        {
                            block.OnHold();
                        }
                    }
                }


                // Recorded even when the press lands on UI, so a drag that starts over UI can
                // still pan the camera.
                lastMousePos = Input.mousePosition;
            }


            // A drag starts once the held mouse is more than 5 pixels from the press point: press
            // at (100,100), now at (104,103) gives 5.0 and stays; (104,104) gives about 5.66 and
            // switches.
            if (Input.GetMouseButton(0) && (Input.mousePosition - lastMousePos).magnitude > 5f)
            {
                RaycastHit holdhit = new RaycastHit();
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out holdhit))
                {

                    DiggableBlock block = holdhit.collider.GetComponent<DiggableBlock>();
                    if (block != null)
                    {
                        // Releases whichever block is under the pointer now, before handing
                        // control to the drag state.
                        block.OnRelease();
                    }
                }

                return new M_DragCameraState();
            }

            if (Input.GetMouseButtonUp(0))
            {
                Debug.Log("mouseup");
                if (!wasOverUI)
                {
                    var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        DiggableBlock block = hit.collider.GetComponent<DiggableBlock>();
                        if (block != null)
                        {
                            block.OnRelease();
                            block.OnTap();
                        }
                        else
                        {
                            // Rounds the hit point to the nearest integer square: x 3.49 gives
                            // floor(3.99) = 3, and x 3.5 gives 4; the world z axis becomes the
                            // second grid index.
                            int x = Mathf.FloorToInt(hit.point.x + 0.5f);
                            int z = Mathf.FloorToInt(hit.point.z + 0.5f);
                            LevelGen.instance.TappedSquare(x, z);
                            BuildPlacer.instance.onClickSquare(x, z);
                        }
                    }
                    else
                    {
                        Debug.Log("hit nothing");
                    }
                }
            }
            wasOverUI = isOverUI;


            // Runs on every frame with no transition, so leftover swipe momentum keeps moving the
            // camera after a drag ends.
            controls.moveCam(controls.swipeMomentum);
            return null;
        }
    }

    class M_DragCameraState : InputState
    {
        /// <summary>
        /// Ground point under the cursor this frame; it keeps its old value when the ray misses.
        /// </summary>
        public Vector3 mousehit;
        public Vector3 mousestart;
        public M_DragCameraState() : base()
        {
        }
        public override InputState handleInput(CameraControls controls)
        {
            // Letting go of the button returns to the default state, which keeps gliding by the
            // accumulated momentum.
            if (!Input.GetMouseButton(0))
            {
                return new M_DefaultInputState();
            }


            RaycastHit hit = new RaycastHit();
            // Layer mask 256 is bit 8, so only colliders on layer 8 are hit.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 256))
            {
                mousehit = hit.point;
            }

            // Offset is start minus current in world x and z: start (10,0,5) and current (12,0,4)
            // give (-2, 1).
            Vector2 frameDragMomentum = new Vector2(mousestart.x - mousehit.x, mousestart.z - mousehit.z);

            controls.moveCam(frameDragMomentum);

            // The same offset also goes to addMomentum, so the default state can keep moving the
            // camera after release.
            controls.addMomentum(frameDragMomentum);
            return null;
        }
        /// <summary>
        /// If the ray misses, mousestart stays at the zero vector.
        /// </summary>
        public override void enterState(CameraControls controls)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 256))
            {
                mousestart = hit.point;
            }
            // Clears old glide so it does not add to the new drag.
            controls.swipeMomentum = Vector2.zero;
        }
    }

    class T_DefaultInputState : InputState
    {
        bool wasOverUI = false;

        /// <summary>
        /// Block or square chosen when the touch began; the tap at touch end acts on this, not on
        /// what is under the finger then.
        /// </summary>
        DiggableBlock highlighted = null;
        bool highlightedSquare = false;
        int squareX;
        int squareY;

        /// <summary>
        /// Sum of per-frame touch deltas since touch began; moving back and forth cancels out.
        /// </summary>
        Vector2 fingerDragDistance = new Vector2();
        /// <summary>
        /// Screen pixels of accumulated movement before a touch becomes a camera drag.
        /// </summary>
        float dragCameraDeadzone = 50f;


        public T_DefaultInputState() : base()
        {
        }

        public override InputState handleInput(CameraControls controls)
        {
            // Taps are handled only with exactly one finger down.
            if (Input.touchCount == 1)
            {
                RaycastHit hit = new RaycastHit();
                // Pointer id 0 asks about the first touch rather than the mouse.
                var isOverUI = EventSystem.current.IsPointerOverGameObject(0);

                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    // Reset on each new touch so earlier movement does not count toward the
                    // deadzone.
                    fingerDragDistance = Vector2.zero;
                    wasOverUI = false;
                    if (!isOverUI)
                    {
                        var ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                        if (Physics.Raycast(ray, out hit))
                        {
                            highlighted = hit.collider.GetComponent<DiggableBlock>();
                            if (highlighted != null)
                            {
                                highlighted.OnHold();
                            }
                            else
                            {
                                highlightedSquare = true;
                                // Same nearest-square rounding as the mouse path: world z 7.6
                                // gives floor(8.1) = 8.
                                squareX = Mathf.FloorToInt(hit.point.x + 0.5f);
                                squareY = Mathf.FloorToInt(hit.point.z + 0.5f);
                            }
                        }
                    }
                }
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Deltas (30,0) then (30,20) sum to (60,20), magnitude about 63.2, which is
                    // over 50, so the drag starts on the second frame.
                    fingerDragDistance += Input.touches[0].deltaPosition;
                    if (fingerDragDistance.magnitude > dragCameraDeadzone)
                    {
                        if (highlighted != null)
                            highlighted.OnRelease();
                        return new T_DragCameraState();
                    }
                }
                // The end-of-touch ray only has to hit something; the action still uses the block
                // or square stored when the touch began.
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    if (!wasOverUI)
                    {
                        var ray = Camera.main.ScreenPointToRay(Input.touches[0].position);
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (highlighted != null)
                            {
                                highlighted.OnRelease();
                                highlighted.OnTap();
                            }
                            else if (highlightedSquare)
                            {
                                
                                LevelGen.instance.TappedSquare(squareX, squareY);
                                BuildPlacer.instance.onClickSquare(squareX, squareY);
                            }
                        }

                    }

                    // Clears the selection so the next touch starts fresh.
                    highlightedSquare = false;
                    highlighted = null;
                    squareX = squareY = 0;
                }
                wasOverUI = isOverUI;
            }
            // A second finger ends tap handling: the held block is released and pinch mode starts.
            if (Input.touchCount > 1)
            {

                if (highlighted != null)
                    highlighted.OnRelease();
                return new T_PinchZoomState();
            }
            controls.moveCam(controls.swipeMomentum);
            return null;
        }
    }

    class T_DragCameraState : InputState
    {

        public Vector3 touchhit;
        public Vector3 touchstart;


        public T_DragCameraState() : base()
        {
        }
        public override InputState handleInput(CameraControls controls)
        {
            // Drag mode ends when no fingers remain, switches to pinch on a second finger, and
            // otherwise pans like the mouse drag.
            if (Input.touchCount == 0)
            {
                return new T_DefaultInputState();
            }

            if (Input.touchCount > 1)
            {
                return new T_PinchZoomState();
            }
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out hit, Mathf.Infinity, 256))
            {
                touchhit = hit.point;
            }

            
            Vector2 frameDragMomentum = new Vector2(touchstart.x - touchhit.x, touchstart.z - touchhit.z);
            
            controls.moveCam(frameDragMomentum);
            
            controls.addMomentum(frameDragMomentum);
            return null;
        }
        /// <summary>
        /// Reads touches[0], so at least one touch must be down.
        /// </summary>
        public override void enterState(CameraControls controls)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.touches[0].position), out hit, Mathf.Infinity, 256))
            {
                touchstart = hit.point;
            }
            controls.swipeMomentum = Vector2.zero;
        }
    }

    class T_PinchZoomState : InputState
    {

        public Vector3 touchhit;
        public Vector3 touchstart;

        float lastAngle = 0;
        /// <summary>
        /// Finger spacing in pixels from the previous frame; the ratio against it drives zoom.
        /// </summary>
        float lastSeparation = 0;

        public T_PinchZoomState() : base()
        {
        }
        public override InputState handleInput(CameraControls controls)
        {
            if (Input.touchCount == 0)
            {
                return new T_DefaultInputState();
            }

            if (Input.touchCount == 1)
            {
                return new T_DragCameraState();
            }
            Vector3 avgPos = getAverageTouchPos();

            // Pans by the shift of the two fingers' average ground point, in the same way as a
            // single-finger drag.
            Vector2 frameDragMomentum = new Vector2(touchstart.x - avgPos.x, touchstart.z - avgPos.z);

            controls.moveCam(frameDragMomentum);


            controls.addMomentum(frameDragMomentum);


            float newSeparation = getTouchSeperation();

            // Ratio is old over new spacing: fingers spreading from 200 to 250 pixels give 0.8,
            // and pinching from 250 to 200 give 1.25.
            controls.zoomCam(lastSeparation/newSeparation);

            lastSeparation = newSeparation;

            return null;
        }
        /// <summary>
        /// Reads touches[1], so two touches must be down.
        /// </summary>
        public override void enterState(CameraControls controls)
        {
            touchstart = getAverageTouchPos();
            lastAngle = getAngleOfTouches();
            lastSeparation = getTouchSeperation();
            controls.swipeMomentum = Vector2.zero;
        }

        /// <summary>
        /// Averages the layer-8 ground points under all touches; each touch counts in the divisor,
        /// including those whose ray misses.
        /// </summary>
        Vector3 getAverageTouchPos()
        {
            RaycastHit hit = new RaycastHit();

            Vector3 TouchPos = new Vector3();
            foreach (Touch t in Input.touches)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(t.position), out hit, Mathf.Infinity, 256))
                {
                    TouchPos += hit.point;
                }
            }

            TouchPos /= Input.touchCount;
            return TouchPos;
        }

        /// <summary>
        /// Pixel distance between the first two touches; any further touches are ignored.
        /// </summary>
        float getTouchSeperation()
        {
            return (Input.touches[0].position - Input.touches[1].position).magnitude;
        }

        /// <summary>
        /// Angle in degrees between the two screen positions, taken as vectors from the screen
        /// origin.
        /// </summary>
        float getAngleOfTouches()
        {
            return Vector3.Angle(Input.touches[0].position, Input.touches[1].position);
        }
    }
}
