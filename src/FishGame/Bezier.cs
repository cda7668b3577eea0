/*
 * Moves fish along a chain of cubic Bezier curves built from the control point transforms, either
 * a single fish or each child of a fish swarm. It registers their MoveInfo entries with
 * ResourcesManager so shooters can find them. Start checks the point count and smooths the joints.
 * FixedUpdate waits out the delay, then advances each fish by elapsed time and switches it to the
 * next curve when its parameter passes 1. After the last curve the fish is hidden for 10 seconds
 * and reset to start over, while debug mode only draws the path.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace FishGame
{

    [RequireComponent(typeof(LineRenderer))]
    public class Bezier : MonoBehaviour
    {
        /// <summary>
        /// /按照路径点顺序的速度，若数量小于路径数量，则剩下的长度的速度为1
        /// </summary>
        public float[] speedArray;
        public Transform[] controlPoints;
        public LineRenderer lineRenderer;
        public GameObject moveGameObject;
        public bool isDebug;
        /// <summary>
        /// Number of cubic segments. With 3n+1 control points, curve j uses points 3j to 3j+3 and
        /// shares its end point with the next curve.
        /// </summary>
        private int curveCount;
        private int layerOrder = 0;
        private int SEGMENT_COUNT = 30;
        private List<MoveInfo> moveInfoList = new List<MoveInfo>();
        /// <summary>
        /// Shared by every entry in moveInfoList. It first marks when waiting for delay began, then
        /// when movement started, and it is set again whenever any fish finishes its reset wait.
        /// </summary>
        private float startTime;
        public float delay;
        private bool isStart;

        void Start()
        {
            startTime = Time.time;

            if (!lineRenderer)
            {
                lineRenderer = GetComponent<LineRenderer>();
            }
            lineRenderer.sortingLayerID = layerOrder;

            if (moveGameObject.tag == "fishSwarm")
            {
                foreach (Transform t in moveGameObject.transform)
                {
                    // Swarm members keep their layout: local x becomes a start delay (x divided by
                    // speed 1) and local y becomes a vertical offset added to the path.
                    moveInfoList.Add(new MoveInfo(t.gameObject, t.localPosition.x, t.localPosition.y));
                }
            }
            else
            {
                moveInfoList.Add(new MoveInfo(moveGameObject));
            }

            ResourcesManager.addMoveGameObjectList(moveInfoList);

            curveCount = controlPoints.Length / 3;

            if (controlPoints.Length % 3 == 1)
            {
                // Rewrites the first handle after each joint as the mirror of the handle before
                // it, so adjacent curves share a tangent. With 7 points, point 4 becomes 2*p3 -
                // p2, and the index + 1 check stops at the last point.
                for (int i = 0; i < curveCount; i++)
                {
                    int index = i * 3 + 3;
                    if (index + 1 < controlPoints.Length)
                    {
                        controlPoints[index + 1].position = 2 * controlPoints[index].position - controlPoints[index - 1].position;
                    }
                }
            }
            else
            {
                Debug.LogError("控制点数量错误！应该为3n+1");
                // Removes only this Bezier component, found by its type name, and leaves the fish
                // GameObject in place.
                Destroy(GetComponent("Bezier"));
            }
        }

        void FixedUpdate()
        {
            if (isDebug)
            {
                DrawCurve();
            }
            else if (isStart)
            {
                for (int i = 0; i < moveInfoList.Count; i++)
                {
                    MoveInfo moveInfo = moveInfoList[i];
                    // Each fish starts once its own delay has passed since startTime, and moves
                    // only while tagged fish. A fish being caught is untagged, so it stays put on
                    // the path until its tag is restored.
                    if (moveInfo.moveGameObject != null && moveInfo.moveGameObject.tag == "fish" && Time.time - startTime > moveInfo.delay)
                    {
                        move(moveInfo);
                    }
                }
            }
            else if (Time.time - startTime > delay)
            {
                // Restarting the clock here makes the swarm delays count from the moment movement
                // begins rather than from Start.
                startTime = Time.time;
                isStart = true;
            }
        }

        /// <summary>
        /// 画贝塞尔曲线
        /// </summary>
        private void DrawCurve()
        {
            for (int j = 0; j < curveCount; j++)
            {
                for (int i = 1; i <= SEGMENT_COUNT; i++)
                {
                    // t runs from 1/30 to 1, so each curve adds 30 vertices and the very first
                    // control point is not among them.
                    float t = i / (float)SEGMENT_COUNT;
                    Vector3 pixel = CalculateCubicBezierPoint(t, j);
                    lineRenderer.SetVertexCount(j * SEGMENT_COUNT + i);
                    lineRenderer.SetPosition(j * SEGMENT_COUNT + (i - 1), pixel);
                }
            }
        }

        /// <summary>
        /// 计算贝塞尔曲线长度（直线长度叠加）
        /// </summary>
        private float CalculateCubicBezierLength()
        {
            float length = 0;
            Vector3 prePoint;
            if (controlPoints.Length > 0)
            {
                prePoint = controlPoints[0].position;
            }
            else
            {
                Debug.LogError("controlPoints.Length为0");
                return 0;
            }
            for (int j = 0; j < curveCount; j++)
            {
                for (int i = 1; i <= SEGMENT_COUNT; i++)
                {
                    float t = i / (float)SEGMENT_COUNT;
                    Vector3 nextPoint = CalculateCubicBezierPoint(t, j);
                    // Vector2.Distance ignores z, so depth differences between control points add
                    // nothing to the length.
                    length += Vector2.Distance(prePoint, nextPoint);
                    prePoint = nextPoint;
                }
            }
            Debug.Log("length:" + length);
            return length;
        }

        /// <summary>
        /// 计算贝塞尔曲线长度（直线长度叠加）
        /// </summary>
        private float CalculateCubicBezierLength(int curveIndex)
        {
            float length = 0;
            Vector3 prePoint;
            if (controlPoints.Length > curveIndex * 3)
            {
                // Control point 3 * curveIndex is the curve's point at t = 0, so the polyline
                // starts exactly where the curve does.
                prePoint = controlPoints[curveIndex * 3].position;
            }
            else
            {
                Debug.LogError("controlPoints.Length为0");
                return 0;
            }
            for (int i = 1; i <= SEGMENT_COUNT; i++)
            {
                float t = i / (float)SEGMENT_COUNT;
                Vector3 nextPoint = CalculateCubicBezierPoint(t, curveIndex);
                length += Vector2.Distance(prePoint, nextPoint);
                prePoint = nextPoint;
            }
            return length;
        }

        /// <summary>
        /// Closed-form arc length of the quadratic Bezier p0, p1, p2 from 0 to t, found by
        /// integrating sqrt(A t^2 + B t + C).
        /// </summary>
        private float BezierLength(float t, Vector2 p0, Vector2 p1, Vector2 p2)
        {
            float ax = p0.x - 2 * p1.x + p2.x;
            float ay = p0.y - 2 * p1.y + p2.y;
            float bx = 2 * p1.x - 2 * p0.x;
            float by = 2 * p1.y - 2 * p0.y;

            float A = 4 * (ax * ax + ay * ay);
            float B = 4 * (ax * bx + ay * by);
            float C = bx * bx + by * by;

            float Stabc = Mathf.Sqrt(C + t * (B + A * t));
            float term1 = 2 * A * t * Stabc + B * (Stabc - Mathf.Sqrt(C));
            float logStart = Mathf.Log(B + 2 * Mathf.Sqrt(A) * Mathf.Sqrt(C));
            float logEnd = Mathf.Log(B + 2 * A * t + 2 * Mathf.Sqrt(A) * Stabc);
            float part1 = 2 * Mathf.Sqrt(A) * term1;
            float part2 = (B * B - 4 * A * C) * (logStart - logEnd);

            return (part1 + part2) / (8 * Mathf.Pow(A, 1.5f));
        }

        private float BezierLength(int curveIndex)
        {
            int index = curveIndex * 3;
            return BezierLength(1, controlPoints[index].position, controlPoints[index + 1].position, controlPoints[index + 3].position);
        }

        /// <summary>
        /// 三次贝塞尔曲线（三阶）
        /// </summary>
        private Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;

            // Bernstein form: at t = 0 only p0 counts and at t = 1 only p3. So the curve passes
            // through its two end points and is pulled toward the two handles.
            Vector3 p = uuu * p0; //first term
            p += 3 * uu * t * p1; //second term
            p += 3 * u * tt * p2; //third term
            p += ttt * p3;        //fourth term

            return p;
        }

        /// <summary>
        /// 三次贝塞尔曲线（三阶）
        /// </summary>
        private Vector3 CalculateCubicBezierPoint(float t, int curveIndex)
        {
            int index = curveIndex * 3;
            return CalculateCubicBezierPoint(t, controlPoints[index].position, controlPoints[index + 1].position, controlPoints[index + 2].position, controlPoints[index + 3].position);
        }

        /// <summary>
        /// 二次贝塞尔曲线（二阶）
        /// </summary>
        private Vector2 CalculateQuadraticBezierPoint(float t, Vector2 p1, Vector2 p2, Vector2 p3)
        {
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;

            Vector2 p = uu * p1; //first term
            p += 2 * u * t * p2; //second term
            p += tt * p3;        //third term

            return p;
        }

        /// <summary>
        /// 三阶贝塞尔曲线上一点的切线方向
        /// </summary>
        private float CalculateCubicBezierTangent(float t, int curveIndex)
        {
            int index = curveIndex * 3;
            Vector2 p0 = controlPoints[index].position;
            Vector2 p1 = controlPoints[index + 1].position;
            Vector2 p2 = controlPoints[index + 2].position;
            Vector2 p3 = controlPoints[index + 3].position;
            // Evaluating both quadratics at the same t gives two points on the cubic's tangent
            // line. The angle from pa to pb is therefore the direction of travel, in degrees.
            Vector2 pa = CalculateQuadraticBezierPoint(t, p0, p1, p2);
            Vector2 pb = CalculateQuadraticBezierPoint(t, p1, p2, p3);
            return Mathf.Atan2((pb.y - pa.y), (pb.x - pa.x)) * Mathf.Rad2Deg;
        }

        private void initMove(MoveInfo moveInfo)
        {
            if (moveInfo.moveCurveIndex < curveCount)
            {
                //按照路径点顺序的速度，若数量小于路径数量，则剩下的长度的速度为1
                if(moveInfo.moveCurveIndex < speedArray.Length)
                {
                    moveInfo.speed = speedArray[moveInfo.moveCurveIndex];
                }
                float length = CalculateCubicBezierLength(moveInfo.moveCurveIndex);
                float time = length / moveInfo.speed;
                // Rate of t per second: a curve 6 units long at speed 2 takes 3 seconds, so t
                // grows by 1/3 each second.
                moveInfo.addTPerSecond = 1 / (time);
                moveInfo.lastTime = Time.time;
                moveInfo.t = 0;
            }
        }

        private void move(MoveInfo moveInfo)
        {
            if (moveInfo.moveCurveIndex < curveCount)
            {
                // A negative rate means not yet initialised. MoveInfo's field default and Reset
                // both set it.
                if (moveInfo.addTPerSecond < 0)
                {
                    initMove(moveInfo);
                }

                float currentTime = Time.time;
                float deltaTime = currentTime - moveInfo.lastTime;
                moveInfo.lastTime = currentTime;
                // t advances by the real time since the previous step, so the pace does not depend
                // on the physics step length.
                moveInfo.t += moveInfo.addTPerSecond * deltaTime;//各种速度渐变时只修改 moveInfo.addTPerSecond 即可
                float t = moveInfo.t;
                if (t <= 1)
                {
                    if (moveInfo.moveGameObject != null)
                    {
                        // Adds dy to the curve point's y and the object's current z to its z, so
                        // swarm members keep their vertical offset.
                        moveInfo.moveGameObject.transform.position = CalculateCubicBezierPoint(t, moveInfo.moveCurveIndex) + new Vector3(0, moveInfo.dy, moveInfo.moveGameObject.transform.position.z);
                        // The rotation is the tangent plus 180 degrees, so the object faces
                        // opposite to its direction of travel.
                        moveInfo.moveGameObject.transform.eulerAngles = new Vector3(0, 0, CalculateCubicBezierTangent(t, moveInfo.moveCurveIndex) + 180);
                    }
                }
                else
                {
                    // The overshoot beyond 1 is dropped: the next curve starts at t = 0, and this
                    // step does not move the object.
                    moveInfo.moveCurveIndex++;
                    initMove(moveInfo);
                }
            }
            else if (moveInfo.moveCurveIndex == curveCount)
            {
                // Stepping past curveCount makes this branch, and so the reset coroutine, run once
                // per pass. Indices above curveCount do nothing until Reset sets the index back to
                // 0.
                moveInfo.moveCurveIndex++;
                StartCoroutine(WaitForReset(moveInfo));
            }
        }

        IEnumerator WaitForReset(MoveInfo moveInfo)
        {
            moveInfo.moveGameObject.SetActive(false);
            yield return new WaitForSeconds(10);
            // Restarting the shared clock makes the swarm delays apply again to every entry in the
            // list.
            startTime = Time.time;
            if (moveInfo.moveGameObject != null && moveInfo.moveGameObject.tag == "fish")
            {
                // Reset parks the object at (-1000, -1000), reactivates it and clears the rate, so
                // initMove runs on its next step.
                moveInfo.Reset();
            }
        }
    }
}
