/*
 * Turns a one-finger drag into a shot for the ball. On touch-down the touch is projected onto a
 * horizontal plane above the ball. While dragging, the vector from the current point back to the
 * down point gives the launch direction and a clamped strength. These drive the cursor circle, the
 * force arrow, the predicted path line and a squash of the skin. On a release above the threshold,
 * the velocity goes to ControlPlayer and input stays locked until ReActiveControl. FixedUpdate
 * then snaps the body along the predicted path points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameLogic
{
    public class ControllBall : MonoBehaviour
    {
        public float DragFactor = 1f;
        public float force = 6f;
        /// <summary>
        /// Upper bound of the scaled drag length, and the denominator for every size and color lerp
        /// below.
        /// </summary>
        private const float MAX_DARG_DIS = 4f;
        public Material forceMaterial, lineMaterial;
        public List<LineColor> lineColor;
        
        private Rigidbody rigidBody;
        public Rigidbody Rigidbody{
            get
            {
                if (rigidBody == null)
                {
                    rigidBody = transform.GetComponent<Rigidbody>();
                }
                return rigidBody;
            }
        }

        private ControlPlayer controlPlayer;
        private ControlPlayer ControlPlayer
        {
            get
            {
                if (controlPlayer == null)
                {
                    controlPlayer = MonoSingleton<ControlPlayer>.Instance;
                }
                return controlPlayer;
            }
        }
    
        private bool touchBall;
        private bool canAddForce;
        private Vector3 forceDir;
        private float forceDes;
        public Action OnPreUpdate;

        private bool isControl;
        public bool IsControl { get { return isControl; } }
        DrawForce drawForce; 
        DrawForceCircle drawForceCircle;
        DrawDownPos drawDownPos;
        Vector3 downPos;
        CacheHitDir cacheHitDir;
  


        Transform skinTrans;
        float radius = 0.5f;
        Vector3 orgPos;
        /// <summary>
        /// Predicted points filled by DrawLineMgr.DrawLine on each drag frame and consumed one by
        /// one in FixedUpdate.
        /// </summary>
        List<BallPathPoint> ballPath = new List<BallPathPoint>();

        void Start()
        {
            rigidBody = transform.GetComponent<Rigidbody>();
            drawForce = DrawForce.Init(forceMaterial);
            DrawLineMgr.Init(lineMaterial);
            drawDownPos = DrawDownPos.Init();
            drawForceCircle = DrawForceCircle.Init(forceMaterial);
            orgPos = transform.position;
            // SpawnBall has to run before Update, since SetDragBassActive reads cursorCircle.
            SpawnBall();
            skinTrans = transform.Find("SKin");
            
        }

        void AddForce(Vector3 dir)
        {
            // Example: force 6 and a drag strength of 3 give a velocity of magnitude 18 along dir.
            Vector3 vel = dir * force * forceDes;
            // Setting isControl blocks new touch-downs until ReActiveControl clears it.
            isControl = true;
            ControlPlayer.CheckAddForce(vel);
        }

        bool CheckMove()
        {
            return true;
        }


        Vector3 mousePosition {
            get
            {
                // Only the first touch is read; with no touch this returns zero.
                if (Input.touchCount > 0)
                {
                    return Input.GetTouch(0).position;
                }
                return Vector3.zero;
            }
        }
        bool IsPointDown { get {
            if(Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began ) {
                return true;
            }
            return false;
        }}
        bool IsPointMove { get {
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase == TouchPhase.Moved){
                    return true;
                }
            }
            return false;
        }}
        bool IsPointUp { get {
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled) {
                    return true;
                }
            }
            return false;
        }}

        void Update()
        {
            if (OnPreUpdate != null) OnPreUpdate();
            // Outside play, all drag visuals and state are reset every frame and the pointer logic
            // below is skipped.
            if (MonoSingleton<Game>.Instance != null && !MonoSingleton<Game>.Instance.IsPlaying)
            {
                drawForce.Clear();
                drawForceCircle.Clear();
                drawDownPos.Clear();
                touchBall = false;
                canAddForce = false;
                SetDragBassActive(false);
                skinTrans.localScale = Vector3.one;
                return;
            }
            if (IsPointDown && !isControl)
            {
                Ray ray = Camera.main.ScreenPointToRay(mousePosition);
                // The plane sits 5 units above the ball, so the down point and every later drag
                // point share that height.
                downPos = CalcScreenToWorldPoint(ray, Vector3.up, transform.position + Vector3.up * 5);
                drawDownPos.SetPosition(downPos);
                touchBall = true;
                canAddForce = false;
            }

            if (touchBall)
            {
                if (CheckMove())
                {
                    Vector3 startPoint = downPos;
                    Ray ray = Camera.main.ScreenPointToRay(mousePosition);
                    Vector3 endPoint = CalcScreenToWorldPoint(ray, Vector3.up, startPoint);
                    // The launch direction is opposite to the finger's travel, like pulling back a
                    // slingshot.
                    forceDir = startPoint - endPoint;
                    forceDir.y = 0;
                    // Example: a 3-unit drag with DragFactor 1 gives forceDes 3; drags past 4
                    // units clamp to 4.
                    forceDes = Mathf.Clamp(forceDir.magnitude * DragFactor, 0, MAX_DARG_DIS);
                    forceDir = forceDir.normalized;
                    endPoint = startPoint + forceDir * forceDes;
                    // At forceDes 3, circleSize = Lerp(0.8,1,0.25)/2 = 0.425 and arrowSize =
                    // Lerp(0.34,0.255,0.75) ≈ 0.276, so both shrink as the pull grows.
                    float circleSize = Mathf.Lerp(0.8f, 1f, 1f-forceDes/MAX_DARG_DIS)/2;
                    float arrowSize = Mathf.Lerp(circleSize*0.8f, circleSize*0.6f, forceDes/MAX_DARG_DIS);
                    // Since endPoint minus startPoint is forceDir times forceDes, this lands
                    // 0.8×forceDes behind the ball, on the finger's side.
                    Vector3 touchPoint =  ( - endPoint + startPoint) * 0.8f + transform.position;
                    SetDragBassActive(true);
                    // Must be set before SetCursorCirclePos, which applies it as the circle's
                    // scale.
                    cursorCircleSize = arrowSize * 2f;
                    touchPoint = SetCursorCirclePos(touchPoint, forceDes);
                    SetArrowPos(transform.position, forceDir);
                    cacheHitDir = DrawLineMgr.DrawLine(transform.position, forceDir, radius, GetLineColor(forceDes), ref ballPath);
                    // Pulls of 0.5 or less count as cancelled: the visuals hide and a release
                    // fires nothing.
                    canAddForce = forceDes > 0.5f;
                    
                    
                    if (canAddForce) {
                        skinTrans.rotation = Quaternion.LookRotation(forceDir);
                        // Squash and stretch: at full pull the skin is 0.8 wide and 1.3 long along
                        // the launch direction.
                        skinTrans.localScale = new Vector3(Mathf.Lerp(0.8f, 1f, 1f-forceDes/MAX_DARG_DIS), 1, 
                                                           Mathf.Lerp(1f, 1.3f, forceDes/MAX_DARG_DIS));
                        drawForce.SetPosition1(transform.position, touchPoint, circleSize, arrowSize);
                    }
                    else {
                        drawForce.Clear();
                        drawForceCircle.Clear();
                        DrawLineMgr.HideLine();
                        SetDragBassActive(false);
                        skinTrans.localScale = Vector3.one;
                    }
                }
                else
                {
                    canAddForce = false;
                    drawForce.Clear();
                    drawForceCircle.Clear();
                    DrawLineMgr.HideLine();
                    SetDragBassActive(false);
                    skinTrans.localScale = Vector3.one;
                }
            }

            if (IsPointUp)
            {
                if (MonoSingleton<Game>.Instance != null && !MonoSingleton<Game>.Instance.IsPlaying)
                {
                    return;
                }
                // The release uses the direction and strength from the last drag frame; the
                // cleanup below runs whether or not a shot fired.
                if (canAddForce)
                {
                    AddForce(forceDir);
                }
                drawForce.Clear();
                drawForceCircle.Clear();
                drawDownPos.Clear();
                DrawLineMgr.HideLine();
                touchBall = false;
                canAddForce = false;
                SetDragBassActive(false);
                skinTrans.localScale = Vector3.one;

            }
        }

        Vector3 CalcScreenToWorldPoint(Ray ray, Vector3 normal, Vector3 planPoint)
        {
            // Ray-plane intersection: d is the distance along the ray to the plane through
            // planPoint with the given normal.
            float d = Vector3.Dot(planPoint - ray.origin, normal) / Vector3.Dot(ray.direction, normal);
            return ray.origin + ray.direction * d;

        }

        public void ReActiveControl()
        {
            isControl = false;
        }

        bool getLastPos;
        Vector3 lastpos;
        private void FixedUpdate()
        {
            // Each physics step, the ball may have moved farther from its last position than the
            // next predicted point lies. Then it is snapped onto that point, and if the point
            // carries a direction, its velocity is turned to that direction with the speed kept.
            if (getLastPos && isControl && ballPath.Count > 0)
            {
                var nowDelta = rigidBody.position - lastpos;
                var pathDelta = ballPath[0].point - lastpos;
                if(nowDelta.sqrMagnitude > pathDelta.sqrMagnitude)
                {
                    rigidBody.position = ballPath[0].point;
                    if(ballPath[0].dir != Vector3.zero)
                    {
                        if (rigidBody.velocity.normalized != ballPath[0].dir)
                        {
                            rigidBody.velocity = ballPath[0].dir * rigidBody.velocity.magnitude;
                        }
                    }
                    ballPath.RemoveAt(0);
                }

            }
            // The first step only records lastpos, so the distance check always compares against a
            // real previous position.
            if(!getLastPos) getLastPos = true;
            lastpos = rigidBody.position;
        }

        Color GetLineColor(float dis)
        {
            // Entries are checked in list order and the first whose maxDis exceeds dis wins; white
            // if none match or the list is empty.
            if (lineColor == null || lineColor.Count <= 0) return Color.white;
            for(int i = 0; i < lineColor.Count; i++)
            {
                if(dis < lineColor[i].maxDis)
                {
                    return lineColor[i].color;
                }
            }
            return Color.white;
        }
        float cursorCircleSize = 1;

        void SetDragBassActive(bool isActive)
        {
            if (cursorCircle.gameObject.activeSelf != isActive)
            {
                cursorCircle.gameObject.SetActive(isActive);
            }
            SetArrowActive(isActive);
        }

        Transform cursorCircle;
        Transform arrowTrans;
        void SpawnBall()
        {
            // The circle prefab is loaded from Resources by name and kept hidden until a valid
            // drag shows it.
            var circlePrefab = Resources.Load<GameObject>("CursorCircle");
            var circleObj = GameObject.Instantiate(circlePrefab);
            cursorCircle = circleObj.transform;
            circleObj.SetActive(false);
            SpawnArrow();
        }

        Vector3 SetCursorCirclePos(Vector3 touchPoit, float dis)
        {
            // Beyond 90% of the max pull the circle jitters: at forceDes 3.8, factor 0.95 maps to
            // rFactor 0.04, reaching 0.08 at full pull. The jittered point is returned so the
            // force arrow follows it.
            float factor = Mathf.InverseLerp(0, MAX_DARG_DIS, dis);
            if(factor > 0.9)
            {
                const float randomFactor = 0.08f;
                float rFactor = Mathf.Lerp(0, randomFactor, Mathf.InverseLerp(0.9f, 1f, factor));
                float x = UnityEngine.Random.Range(-rFactor, rFactor);
                float y = UnityEngine.Random.Range(-rFactor, rFactor);
                touchPoit = touchPoit + new Vector3(x, 0, y);
            }
            cursorCircle.transform.position = touchPoit;
            cursorCircle.localScale = Vector3.one * cursorCircleSize;
            return touchPoit;
        }

        void SpawnArrow()
        {
        }

        void SetArrowActive(bool isActive)
        {
        }

        void SetArrowPos(Vector3 ballPos, Vector3 dir)
        {
        }
    }
}
