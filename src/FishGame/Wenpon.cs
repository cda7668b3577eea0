/*
 * A cannon component that holds a grade, keeps one net object from ResourcesManager as a child
 * matching that grade, aims by turning about z, and fires bullets paid for from its Gold.
 * Subclasses call AwakeInit to fetch the animator that Play needs, and Init to start at grade 1.
 * setIsAI passes its flag on to every bullet it fires.
 */
using UnityEngine;

namespace FishGame {
    /// <summary>
    /// 炮台基类
    /// </summary>
    public class Wenpon : MonoBehaviour {
        public Gold gold;
        private Animator animator;
        private bool isAI;
        private int wenponGrade;
        private GameObject net;

        /// <summary>
        /// Awake 时初始化
        /// </summary>
        protected void AwakeInit() {
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Start 时初始化，炮台为 1 级
        /// </summary>
        protected void Init() {
            setWenponGrade(1);
        }

        public void setIsAI(bool isAI) {
            this.isAI = isAI;
        }

        /// <summary>
        /// 设置炮台等级，显示对应的网
        /// </summary>
        public void setWenponGrade(int grade) {
            // Setting the grade it already has returns early, so the net is not rebuilt. Because
            // wenponGrade starts at 0, the first call with grade 1 builds a net.
            if (grade == wenponGrade) {
                return;
            }
            wenponGrade = grade;
            if (net != null) {
                Destroy(net);
            }
            // The grade indexes netList from one, so it must lie between 1 and netList.Count.
            net = Instantiate(ResourcesManager.instance.netList[grade - 1]);
            net.transform.parent = transform;
            net.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 升级，最高级后回到 1 级
        /// </summary>
        public void upGrade() {
            // The grade cycles through the list: with 11 nets, grade 3 gives 3 % 11 + 1 = 4, and
            // grade 11 gives 11 % 11 + 1 = 1.
            setWenponGrade(wenponGrade % ResourcesManager.instance.netList.Count + 1);
        }

        public void setWenponRotation(float angle) {
            transform.eulerAngles = new Vector3(0, 0, angle);
        }

        /// <summary>
        /// 炮口朝向该点的角度
        /// </summary>
        public float calAngle(Vector3 point) {
            // Gives the z angle from straight up, counter-clockwise positive: a point directly
            // above gives atan2(0, d) = 0, and a point level and to the left gives atan2(positive,
            // 0) = 90.
            return Mathf.Atan2(transform.position.x - point.x, point.y - transform.position.y) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// 播放开炮动画
        /// </summary>
        public void Play() {
            animator.Play("fire", -1, 0);
        }

        /// <summary>
        /// 付金币后发射子弹
        /// </summary>
        public void shootBullet() {
            // A shot costs the grade times Config.gameMultiple, so grade 1 at stake 5 costs 5.
            // When changeGold returns false, no bullet is made. The bullet takes grade minus one
            // as its id.
            if (gold.changeGold(-wenponGrade * Config.gameMultiple)) {
                Bullet bullet = Instantiate(ResourcesManager.instance.bullet);
                bullet.transform.position = transform.position;
                bullet.transform.eulerAngles = transform.eulerAngles;
                bullet.setBulletId(wenponGrade - 1);
                bullet.setIsAI(isAI);
                bullet.setGold(gold);
                bullet.move(transform.eulerAngles.z);
            }
        }
    }
}
