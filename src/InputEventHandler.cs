/*
 * Turns screen drags into spinner rotation. Each new pointer position is measured as a signed
 * angle about the screen centre against the previous one. Unless the spinner's slowSpinLock is
 * set, the spinner transform turns by that angle at once. The last three points also give an
 * unsigned angle sum. On release that sum is scaled by maxAngle and capped at low spin rates, then
 * passed with the drag direction to the spinner's OnSpinClicked. The R key starts a full-strength
 * spin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputEventHandler : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public float maxAngle = 11f;

        private Vector2 centerPoint;

        private EventTrigger eTrigger;

        private Vector2 startDrag = Vector2.one;
        private Vector2 lastDragPosition = Vector2.zero;

        private List<Vector2> dragPoints = new List<Vector2>();

        private float currentAngleSlow;
        private float currentAngleFast;

        private int drags;

        void Awake()
        {
            eTrigger = GetComponent<EventTrigger>();

            // All angles are measured about this centre, taken once here.
            this.centerPoint = new Vector2(Screen.width / 2, Screen.height / 2);
        }

        float calcAngle()               //  Calculate angle by summing deltas between last drag points
        {
            float angle = 0;
            Vector2 firstPoint, lastPoint;

            // Example: points at 0, 5 and 12 degrees about the centre give 5 + 7 = 12.
            // Vector2.Angle is unsigned, so the sum measures speed whatever the turn direction.
            for (int i = 1; i < dragPoints.Count; i++)
            {
                firstPoint = new Vector2(dragPoints[i - 1].x - this.centerPoint.x, dragPoints[i - 1].y - centerPoint.y);
                lastPoint = new Vector2(dragPoints[i].x - this.centerPoint.x, dragPoints[i].y - centerPoint.y);

                angle += Vector2.Angle(firstPoint, lastPoint);
            }
            
            return angle;
        }

        public void OnBeginDrag(PointerEventData data)
        {
            Debug.Log("OnBeginDrag called." + data.pressPosition + " " + data.position);

            this.drags = 0;
            this.drags++;

            this.dragPoints.Clear();
            this.dragPoints.Add(data.position);

            // Zero marks that no drag step has happened yet, so the first OnDrag measures from the
            // press point.
            this.lastDragPosition = Vector2.zero;

            startDrag = data.position;
        }

        public void OnDrag(PointerEventData data)
        {
            this.drags++;
            
            if (this.lastDragPosition == Vector2.zero)
            {
                lastDragPosition = startDrag;
            }

            Vector2 lastPosition = new Vector2(this.lastDragPosition.x - centerPoint.x, lastDragPosition.y - centerPoint.y);
            Vector2 newPosition = new Vector2(data.position.x - centerPoint.x, data.position.y - centerPoint.y);

            dragPoints.Add(data.position);

            // Keeps only the last three points, so the fast angle covers the last two moves.
            if (dragPoints.Count > 3)
            {
                dragPoints.RemoveAt(0);
            }

            this.currentAngleSlow = GetAngle(lastPosition, newPosition);
            this.currentAngleFast = calcAngle();

            if (!GameController.i.Spinner.slowSpinLock)
            {
                GameController.i.Spinner.t.Rotate(new Vector3(0, 0, this.currentAngleSlow));        
            }
            
            lastDragPosition = data.position;
        }

        

        public void OnEndDrag(PointerEventData data)
        {
            Debug.Log("End drag Slow angle: " + Mathf.Abs(this.currentAngleSlow) + " Fast angle: " + currentAngleFast + " Drags: " + drags);

            // A release whose last step is under 0.2 degrees is ignored unless slowSpinLock is
            // set; with the lock set, any release spins.
            if (Mathf.Abs(this.currentAngleSlow) < 0.2f && !GameController.i.Spinner.slowSpinLock)
            { }

            else
            {
                // Example: a fast angle of 8 with maxAngle 11 gives about 0.73, while 15 is capped
                // at 1.
                float normalizedCurrentAngle = this.currentAngleFast / this.maxAngle > 1 ? 1 : this.currentAngleFast / this.maxAngle;
                // At or below 30% of top speed, the coefficient is capped at 0.7 plus the current
                // share. Example: at 10% of top speed the cap is 0.8.
                if (GameController.i.Spinner.CurrentRPM <= PlayerController.Player.getMaxSpeedCurrent() * 0.3f)
                {
                    float startSpinPercentage = GameController.i.Spinner.CurrentRPM / PlayerController.Player.getMaxSpeedCurrent();
                    normalizedCurrentAngle = normalizedCurrentAngle < 0.7f + startSpinPercentage ? normalizedCurrentAngle : 0.7f + startSpinPercentage;
                }
                Debug.Log("Current angle: " + currentAngleFast + " curr angle slow: " + currentAngleSlow);

                // Dividing the slow angle by its absolute value gives +1 or -1 for the turn
                // direction.
                GameController.i.Spinner.OnSpinClicked(currentAngleSlow / Mathf.Abs(currentAngleSlow), normalizedCurrentAngle);

                Debug.Log("Rotating - SpdCoef:" + normalizedCurrentAngle);
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                GameController.i.Spinner.OnSpinClicked(1, 1);
            }
        }

        /// <summary>
        /// Returns true for a clockwise move on screen, judged by the larger axis of the move and
        /// the side of the centre where it starts. Example: moving right above the centre or down
        /// on its right gives true.
        /// </summary>
        public bool direction(Vector2 start, Vector2 end)
        {
            var differenceX = start.x - end.x;
            var differenceY = start.y - end.y;
            var aboveCenter = start.y > centerPoint.y;
            var rightCenter = start.x > centerPoint.x;

            if (Mathf.Abs(differenceX) >= Mathf.Abs(differenceY))
            {
                if (differenceX <= 0) { return aboveCenter; }
                return !aboveCenter;
            }
            else
            {
                if (differenceY <= 0) { return !rightCenter; }
                return rightCenter;
            }
        }

        static float GetAngle(Vector2 v1, Vector2 v2)
        {
            // The sign of the 2D cross product makes counter-clockwise turns positive and
            // clockwise ones negative.
            float sign = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
            return Vector2.Angle(v1, v2) * sign;
        }
    }
