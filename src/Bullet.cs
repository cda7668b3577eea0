/*
 * Moves a shot along its local up axis each physics step and reflects it back when it leaves the
 * screen, until the bounce limit in Config is used up. When it touches a fish-tagged collider, it
 * rolls a catch chance, spawns the smoke prefab for its id and destroys itself. The catch roll and
 * the Gold credited with a catch read bulletId, isAI and gold, so the setters are meant to run
 * before move starts the flight.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 子弹类
/// </summary>
public class Bullet : MonoBehaviour {
    private int bulletId = -1;
    private bool isAI;
    public SpriteRenderer spriteRenderer;
    public Animator animator;
    private bool isMove;
    private int bulletBounceTimes;
    private FishGame.Gold gold;
    /// <summary>
    /// Multiplier on the bullet id in the catch roll. Start overwrites it: AI bullets get 1.5 or
    /// 1.2 and player bullets get 1.4 or 0.95, with the lower value once gameMultiple reaches 5.
    /// </summary>
    private float rate = 1.5f;

    void Start() {
        if (isAI)
        {
            if (FishGame.Config.gameMultiple < 5)
            {
                rate = 1.5f;
            }
            else
            {
                rate = 1.2f;
            }
        }
        else
        {
            if (FishGame.Config.gameMultiple < 5)
            {
                rate = 1.4f;
            }
            else
            {
                rate = 0.95f;
            }
        }
    }

    void FixedUpdate() {
        if (isMove) {
            if (Util.isInScreen(transform.position)) {
                transform.Translate(new Vector3(0, 0.08f, 0));
            } else if (bulletBounceTimes < FishGame.Config.bulletBounceTimes) {
                bulletBounce();
                bulletBounceTimes++;
            } else {
                Destroy(gameObject);
            }
        }
    }

    private void bulletBounce() {
        float normalAngle = Util.bulletBounceNormalAngle(transform.position);
        // Mirrors the reversed heading about the angle from Util. With that angle at 0 and a
        // heading of 30 degrees, the new z is 2*0 - 210 = -210, which is 150 degrees.
        transform.eulerAngles = new Vector3(0, 0, 2 * normalAngle - (180 + transform.eulerAngles.z));
        transform.position = Util.bulletBounce(transform.position);
    }

    public void move(float angle) {
        isMove = true;
    }

    void OnTriggerEnter2D(Collider2D other) {
        switch (other.tag) {
            case "fish":
                FishGame.Fish fish = other.gameObject.GetComponent<FishGame.Fish>();
                if (fish != null) {
                    int score = fish.score;
                    float random = Random.Range(0f, score);
                    // The catch chance is bulletMinScore over score. Bullet id 2 with rate 1.4
                    // gives 3 * 1.4 = 4.2, so a score-30 fish is caught when the roll in [0, 30]
                    // is at most 4.2, about 14%. Fish worth 4 or less are always caught by this
                    // bullet.
                    float bulletMinScore = ((bulletId + 1) * rate);
                    if (random <= bulletMinScore) {
                        fish.Catch(isAI, gold);
                    }
                }
                // hitFish runs on every fish contact, whether the fish was caught or not.
                hitFish();
                break;
        }
    }

    private void hitFish() {
        Smoke obj = getBulletSmokeById(bulletId);
        if(obj != null)
        {
            obj.transform.position = transform.position + new Vector3(0, 0.24f, 0);
            obj.gameObject.SetActive(true);
            isMove = false;//让子弹直接停止 而不是DOKill等待子弹移到某一处才停止
            Destroy(gameObject);
        }
        else
        {
            Debug.Log("smoke==null");
        }
    }

    private void setBulletImage(int index) {
        if (index < FishGame.ResourcesManager.instance.bulletList.Count) {
            Texture2D image = FishGame.ResourcesManager.instance.bulletList[index];
            Sprite s = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));//pivot为锚点，(0.5,0.5)在图片的中心位置
            spriteRenderer.sprite = s;
            animator.enabled = false;
        }
    }

    private Smoke getBulletSmokeById(int id) {
        if (id < FishGame.ResourcesManager.instance.smokeList.Count) {
            return Instantiate(FishGame.ResourcesManager.instance.smokeList[id]);
        }
        return null;
    }

    public void setBulletId(int id) {
        if (id != bulletId) {
            // For the last entry in bulletList the sprite is not replaced and the animator stays
            // enabled. Any other id swaps in a static sprite and turns the animator off.
            if (id != FishGame.ResourcesManager.instance.bulletList.Count - 1) {
                setBulletImage(id);
            }
            bulletId = id;
        }
    }

    public void setIsAI(bool isAI) {
        this.isAI = isAI;
    }

    public void setGold(FishGame.Gold gold) {
        this.gold = gold;
    }

    public FishGame.Gold getGold() {
        return gold;
    }
}
