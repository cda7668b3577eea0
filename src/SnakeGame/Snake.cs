/*
 * Moves a segmented snake: each physics tick the root moves along the eyes' heading, and every
 * body segment slides from its own pose toward the pose of the segment ahead over a cycle of fLoop
 * ticks. At the end of a cycle each segment has taken the place of the one ahead, and a new
 * snapshot is taken. Segments from index 3 on also own a physics object. When growth is applied,
 * the body is saved as JSON under the PlayerPrefs key "snakeInfo", and Start rebuilds it from that
 * key. Segments and physics objects removed by Reset go into pools that AddOne draws from before
 * it instantiates anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SnakeGame
{
    public class Snake : MonoBehaviour
    {
        public SpriteRenderer snakeSprite;
        public Eyes eyes;
        public GameObject snakePhysics;
        public HeadCollision headCollision;

        /// <summary>
        /// Body sprites ordered from the head sprite at index 0 to the tail; when laid out, each
        /// sits snakeDistance behind the one before it.
        /// </summary>
        public List<GameObject> snakeList = new List<GameObject>();
        /// <summary>
        /// Physics objects for segments 3 and up. FixedUpdate rotates this list every cycle, so an
        /// entry's index does not stay tied to one segment.
        /// </summary>
        public List<GameObject> snakePhysicsList = new List<GameObject>();
        public Player player;

        /// <summary>
        /// Spacing between laid-out segments, and also the distance the head covers in one full
        /// cycle of fLoop ticks.
        /// </summary>
        public const float snakeDistance = 0.3f;

        /// <summary>
        /// Physics tick counter; f % fLoop is the step inside the current movement cycle.
        /// </summary>
        private int f = 0;
        /// <summary>
        /// Head movement summed since the cycle began, in the root's local units; it is subtracted
        /// from segment positions so they stay on the snapshot path while the root moves.
        /// </summary>
        private float allDx = 0;
        private float allDy = 0;
        /// <summary>
        /// Pending growth set by Add and applied at the next cycle boundary.
        /// </summary>
        private int addLength = 0;

        /// <summary>
        /// Physics node to be moved to the front at the next cycle boundary; null means the current
        /// last node is picked first.
        /// </summary>
        private GameObject endOfSnakePhysics;

        private struct Path
        {
            public Vector3 Position;
            public Vector3 EulerAngles;
        }

        /// <summary>
        /// Local position and rotation of every segment, captured at each cycle start; segments
        /// interpolate between their own entry and the entry before it.
        /// </summary>
        private List<Path> pathList = new List<Path>();
        public bool isSpeedUp = false;
        /// <summary>
        /// Ticks per movement cycle; a smaller value moves the snake faster.
        /// </summary>
        private int fLoop = 8;
        private int speedUpFLoop = 4;
        private int speedDownFLoop = 8;
        private const int FirstPhysicsIndex = 3;      

        /// <summary>
        /// Pools of deactivated objects left by Reset, reused by AddOne.
        /// </summary>
        private List<GameObject> DestroySnakePhysicsList = new List<GameObject>();
        private List<GameObject> DestroySnakeList = new List<GameObject>();
        void Start()
        {
            string snakeInfoString = PlayerPrefs.GetString("snakeInfo", string.Empty);
            int length = 10;
            SnakeInfo snakeInfo = null;
            // With no saved snake, the buy prompt appears and the object is deactivated, but Start
            // keeps running, so a default 10-segment body is still built.
            if (string.IsNullOrEmpty(snakeInfoString))
            {
                buy();
                gameObject.SetActive(false);
            }
            else
            {
                snakeInfo = new SnakeInfo();
                snakeInfo.FromJsonOverwrite(snakeInfoString);
                if (snakeInfo.isDead)
                {
                    buy();
                    gameObject.SetActive(false);
                }
                else if (snakeInfo.snakeTransform.Count > length)
                {
                    length = snakeInfo.snakeTransform.Count;
                    headCollision.length = length;
                }
            }

            UI.instance.setLength();
            UI.instance.setPrice();

            snakeList.Add(snakeSprite.gameObject);

            // The head sprite is already in snakeList, so length − 1 calls give length segments.
            for (int i = 1; i < length; i++)
            {
                AddOne();
            }
            // The speed-up cycle is half the normal one; with 8 normal ticks it takes 4, so the
            // snake moves twice as fast.
            int floop = Game.fLoopArray[Game.difficulty];
            speedUpFLoop = floop / 2;
            speedDownFLoop = floop;
            if (snakeInfo != null)
            {
                for (int i = 0; i < length; i++)
                {
                    if (i < snakeInfo.snakeTransform.Count)
                    {
                        // Saved entry 0 sets the root's position, not the head sprite's, and its
                        // rotation goes to both the eyes and the head sprite.
                        if (i == 0)//头部
                        {
                            transform.position = new Vector3(snakeInfo.snakeTransform[i].x, snakeInfo.snakeTransform[i].y, transform.position.z);
                            eyes.transform.eulerAngles = snakeInfo.snakeTransform[i].eulerAngles;
                            snakeSprite.transform.eulerAngles = snakeInfo.snakeTransform[i].eulerAngles;
                        }
                        else
                        {
                            snakeList[i].transform.position = new Vector3(snakeInfo.snakeTransform[i].x, snakeInfo.snakeTransform[i].y, snakeList[i].transform.position.z);
                            snakeList[i].transform.eulerAngles = snakeInfo.snakeTransform[i].eulerAngles;
                            // Segment i's physics node is entry i − 3, matching the order in which
                            // AddOne creates them.
                            if (i >= FirstPhysicsIndex)
                            {
                                snakePhysicsList[i - FirstPhysicsIndex].transform.position = new Vector3(snakeInfo.snakeTransform[i].x, snakeInfo.snakeTransform[i].y, snakePhysicsList[i - FirstPhysicsIndex].transform.position.z);
                            }
                        }
                    }
                }
                // A restored snake always starts asleep and waits for the player to wake it.
                setSleep(true);
            }
        }

        /// <summary>
        /// Clears the movement state after Reset; the null physics marker makes the next cycle pick
        /// the new last node.
        /// </summary>
        void Init()
        {
            f = 0;
            allDx = 0;
            allDy = 0;
            addLength = 0;
            endOfSnakePhysics = null;
        }

        void FixedUpdate()
        {
            // Cycle boundary: the speed and physics order change here, growth is applied here and
            // a new snapshot is taken here.
            if (f % fLoop == 0)
            {
                if (isSpeedUp)
                    fLoop = speedUpFLoop;
                else
                    fLoop = speedDownFLoop;

                if (endOfSnakePhysics == null)
                {
                    // First cycle after start or Init: only remember the current last node,
                    // without moving anything.
                    endOfSnakePhysics = snakePhysicsList[snakePhysicsList.Count - 1];
                }
                else
                {
                    // The trailing node jumps to segment 3 and moves to the front of the list.
                    // Each tick it has followed the tail, so physics objects cycle from tail to
                    // front.
                    endOfSnakePhysics.transform.position = snakeList[FirstPhysicsIndex].transform.position;
                    snakePhysicsList.RemoveAt(snakePhysicsList.Count - 1);
                    snakePhysicsList.Insert(0, endOfSnakePhysics);
                    endOfSnakePhysics = snakePhysicsList[snakePhysicsList.Count - 1];
                }
                // Growth comes before the snapshot, so new segments are interpolated from this
                // cycle on.
                if (addLength > 0)
                {
                    for (int i = 0; i < addLength; i++)
                    {
                        AddOne();
                    }
                    addLength = 0;
                    // New physics nodes were appended, so the recycled node is chosen again from
                    // the new end.
                    endOfSnakePhysics = snakePhysicsList[snakePhysicsList.Count - 1];
                    Save();
                }
                allDx = 0;
                allDy = 0;
                pathList.Clear();
                for (int i = 0; i < snakeList.Count; i++)
                {
                    Path path = new Path();
                    path.Position = snakeList[i].transform.localPosition;
                    path.EulerAngles = snakeList[i].transform.localEulerAngles;
                    pathList.Add(path);
                }
            }
            float scale = transform.localScale.x;
            // Per-tick step along the heading; at angle 0 with fLoop 8 it gives dx = 0.3 / 8 =
            // 0.0375, so 8 ticks cover one segment spacing.
            float dx = Mathf.Cos(eyes.outputAngles * Mathf.Deg2Rad) * snakeDistance / fLoop;
            float dy = Mathf.Sin(eyes.outputAngles * Mathf.Deg2Rad) * snakeDistance / fLoop;
            allDx += dx;
            allDy += dy;
            // Translate does not apply the root's own scale, so the step is scaled here. That
            // keeps the world move equal to dx in the children's local units, which allDx cancels.
            transform.Translate(dx * scale, dy * scale, 0);
            for (int i = 1; i < pathList.Count; i++)
            {
                Vector3 pos1 = pathList[i].Position;
                Vector3 pos2 = pathList[i - 1].Position;
                Vector3 euler1 = pathList[i].EulerAngles;
                Vector3 euler2 = pathList[i - 1].EulerAngles;
                // Runs from 1/fLoop to 1; with fLoop 8, the first tick gives 0.125 and the eighth
                // gives 1, so segments reach the pose ahead exactly at the cycle end.
                float delta = (f % fLoop + 1f) / fLoop;

                snakeList[i].transform.localPosition = new Vector3(Mathf.Lerp(pos1.x, pos2.x, delta) - allDx,
                    Mathf.Lerp(pos1.y, pos2.y, delta) - allDy, pos1.z);
                snakeList[i].transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(euler1.z, euler2.z, delta));
            }
            // Only the head sprite rotates to the live heading; the root itself is not rotated.
            snakeList[0].transform.localEulerAngles = new Vector3(0, 0, eyes.outputAngles);

            // Every tick the last physics node tracks the tail sprite until it is recycled.
            snakePhysicsList[snakePhysicsList.Count - 1].transform.position = snakeList[snakeList.Count - 1].transform.position;
            f++;
        }

        /// <summary>
        /// Appends one segment behind the current tail, facing the same way; for example, a tail at
        /// (0, 0, 0) and angle 0 gives a new segment at (−0.3, 0, −0.01).
        /// </summary>
        void AddOne()
        {
            GameObject newOne = null;
            if (DestroySnakeList.Count > 0)
            {
                newOne = DestroySnakeList[0];
                newOne.SetActive(true);
                DestroySnakeList.RemoveAt(0);
            }
            else
            {
                // The color is set on the template before cloning so the clone inherits it; the
                // head sprite, being the template, takes the color too.
                snakeSprite.color = Game.snakeColor[Game.snakeId];
                newOne = Instantiate(snakeSprite.gameObject);
            }
            newOne.transform.parent = transform;
            Vector3 euler = snakeList[snakeList.Count - 1].transform.localEulerAngles;
            float angles = Mathf.Deg2Rad * euler.z;
            newOne.transform.localEulerAngles = euler;
            newOne.transform.localPosition = snakeList[snakeList.Count - 1].transform.localPosition
                - new Vector3(snakeDistance * Mathf.Cos(angles), snakeDistance * Mathf.Sin(angles), 0.01f);
            newOne.transform.localScale = new Vector3(1, 1, 1);
            // A segment is named after its index in snakeList.
            newOne.transform.name = "" + snakeList.Count;
            snakeList.Add(newOne);

            // Only segments from index 3 on get a physics node.
            if (snakeList.Count > FirstPhysicsIndex)
            {
                GameObject physicsNode = null;
                if (DestroySnakePhysicsList.Count > 0)
                {
                    physicsNode = DestroySnakePhysicsList[0];
                    physicsNode.SetActive(true);
                    DestroySnakePhysicsList.RemoveAt(0);
                }
                else
                {
                    physicsNode = Instantiate(snakePhysics);
                    physicsNode.transform.parent = Game.instance.physics.transform;
                }
                physicsNode.transform.position = newOne.transform.position;
                // Physics nodes take the snake object's name, not the segment's.
                physicsNode.name = name;
                snakePhysicsList.Add(physicsNode);
            }
        }

        /// <summary>
        /// Lays segment index straight behind the one before it, using that segment's rotation.
        /// Segment 0 goes to the origin with no rotation, and its physics node, if any, follows it.
        /// </summary>
        void ResetOne(int index)
        {
            GameObject node = snakeList[index], physicsNode;
            Vector3 euler = Vector3.zero;
            if (index >= 1)
            {
                euler = snakeList[index - 1].transform.localEulerAngles;
            }
            float angles = Mathf.Deg2Rad * euler.z;
            node.transform.localEulerAngles = euler;
            if (index >= 1)
            {
                node.transform.localPosition = snakeList[index - 1].transform.localPosition
                    - new Vector3(snakeDistance * Mathf.Cos(angles), snakeDistance * Mathf.Sin(angles), 0.01f);
            }
            else
            {
                node.transform.localPosition = Vector3.zero;
            }
            node.transform.localScale = new Vector3(1, 1, 1);
            if (index >= FirstPhysicsIndex)
            {
                physicsNode = snakePhysicsList[index - FirstPhysicsIndex];
                physicsNode.transform.position = node.transform.position;
            }
        }

        public void Reset()
        {
            // Shrinks the body back to 10 segments and 7 physics nodes, which are the nodes for
            // segments 3 to 9. Extras are deactivated into the pools.
            eyes.transform.localEulerAngles = Vector3.zero;
            eyes.outputAngles = 0;
            transform.localScale = Vector3.one;
            int beginDestroyIndex = 7;
            if (snakePhysicsList.Count > beginDestroyIndex)
            {
                for (int i = beginDestroyIndex; i < snakePhysicsList.Count; i++)
                {
                    GameObject node = snakePhysicsList[i];
                    node.SetActive(false);
                    DestroySnakePhysicsList.Add(node);
                }
                snakePhysicsList.RemoveRange(beginDestroyIndex, snakePhysicsList.Count - beginDestroyIndex);
            }
            beginDestroyIndex = 10;
            if (snakeList.Count > beginDestroyIndex)
            {
                for (int i = beginDestroyIndex; i < snakeList.Count; i++)
                {
                    GameObject node = snakeList[i];
                    // Pooled segments are moved under the game object; AddOne parents them back to
                    // the snake.
                    node.transform.parent =  Game.instance.transform;
                    node.SetActive(false);
                    DestroySnakeList.Add(node);
                }
                snakeList.RemoveRange(beginDestroyIndex, snakeList.Count - beginDestroyIndex);
            }
            // Rebuilds a straight line from the origin: since segment 0 gets rotation zero and
            // each copies the one before, segment i lands at (−0.3i, 0, −0.01i). Start guarantees
            // at least 10 segments.
            for (int i = 0; i < beginDestroyIndex; i++)
            {
                ResetOne(i);
            }
            Init();
        }

        /// <summary>
        /// Overwrites rather than adds, so two calls before the next cycle boundary leave only the
        /// second amount.
        /// </summary>
        public void Add(int length)
        {
            addLength = length;
        }

        /// <summary>
        /// Sleep narrows the pupils and disables this component and the eyes, which stops movement;
        /// waking runs a timed coroutine. When the snake is inactive, the buy prompt appears
        /// instead. Returns this for chaining.
        /// </summary>
        public Snake setSleep(bool isSleep)
        {
            if (gameObject.activeSelf)
            {
                if (isSleep)
                {
                    eyes.leftBlackEye.transform.localScale = new Vector3(0.2f, eyes.leftBlackEye.transform.localScale.y, eyes.leftBlackEye.transform.localScale.z);
                    eyes.rightBlackEye.transform.localScale = new Vector3(0.2f, eyes.leftBlackEye.transform.localScale.y, eyes.leftBlackEye.transform.localScale.z);

                    enabled = false;
                    eyes.enabled = false;

                    UI.instance.pauseText.text = "进食";
                    // The bubble's stored start position is used as an offset from the UI snake.
                    UI.instance.sleep.setPosition(UI.instance.snake.transform.position + UI.instance.sleep.distance);
                    UI.instance.sleep.gameObject.SetActive(true);
                }
                else
                {
                    StartCoroutine(wakeUp());
                }
            }
            else
            {
                buy();
            }
            return this;
        }

        /// <summary>
        /// The wake-up takes 1.5 seconds: the bubble hides after 0.5 s, the pupils widen after 1 s,
        /// and movement resumes after 1.5 s.
        /// </summary>
        IEnumerator wakeUp()
        {
            UI.instance.pauseText.text = "睡觉";

            yield return new WaitForSeconds(1 / 2f);
            UI.instance.sleep.gameObject.SetActive(false);
            yield return new WaitForSeconds(1 / 2f);

            eyes.leftBlackEye.transform.localScale = new Vector3(0.6f, eyes.leftBlackEye.transform.localScale.y, eyes.leftBlackEye.transform.localScale.z);
            eyes.rightBlackEye.transform.localScale = new Vector3(0.6f, eyes.leftBlackEye.transform.localScale.y, eyes.leftBlackEye.transform.localScale.z);

            yield return new WaitForSeconds(1 / 2f);

            enabled = true;
            eyes.enabled = true;
        }

        /// <summary>
        /// Stores world x, y and rotation per segment; Start reads entry 0 back as the root
        /// position. Nothing is written while the object is inactive.
        /// </summary>
        private void Save()
        {
            if (gameObject.activeSelf)
            {
                SnakeInfo snakeInfo = new SnakeInfo();
                for (int i = 0; i < snakeList.Count; i++)
                {
                    SnakeInfo.SnakeTransform snakeTransform = new SnakeInfo.SnakeTransform();
                    snakeTransform.x = snakeList[i].transform.position.x;
                    snakeTransform.y = snakeList[i].transform.position.y;
                    snakeTransform.eulerAngles = snakeList[i].transform.eulerAngles;
                    snakeInfo.snakeTransform.Add(snakeTransform);
                }
                string snakeInfoStr = snakeInfo.ToJson();
                PlayerPrefs.SetString("snakeInfo", snakeInfoStr);
            }
        }

        public Snake SaveAll()
        {
            Save();
            Flash.instance.Save();
            return this;
        }

        /// <summary>
        /// The prompt's positive button leads to UI.Buy, which loads the snake selection scene only
        /// while no snake is active.
        /// </summary>
        private void buy()
        {
            MessageBoxPanel.instance.ShowMessage("蛇洞里空空如也，快去买一条小蛇养吧！",5f).PositiveButtonAddListener(() =>
                {
                    UI.instance.Buy();
                });
        }
    }
}
