using UnityEngine;
using DG.Tweening;

/// <summary>
/// Flies a coin from its spawn point to the target RectTransform's position at constant speed.
/// After delay it steps every 0.02 seconds, then calls onComplete and destroys itself.
/// </summary>
public class MoveGold : MonoBehaviour {
    private float totalTime = 1;
    public float speed = 5;
    private Vector3 aimPoint;
    private Vector3 startPoint;
    private float startTime;
    public delegate void OnComplete();
    public OnComplete onComplete;
    public float delay;
    public RectTransform goldRectTransform;

    void Start() {
        // The target is read once in Start, so setGoldRectTransform has to be called before then,
        // as Fish does right after Instantiate.
        aimPoint = goldRectTransform.transform.position;
        startPoint = transform.position;
        startTime = Time.time + delay;

        // Example: a distance of 10 units at speed 5 takes 2 seconds.
        totalTime = Vector2.Distance(startPoint, aimPoint) / speed;
        this.InvokeRepeating("MyUpdate", delay, 0.02f);
    }

    void MyUpdate() {
        float t = (Time.time - startTime) / totalTime;
        if (t <= 1) {
            transform.position = Vector3.Lerp(startPoint, aimPoint, t);
        } else {
            if (onComplete != null) {
                onComplete();
            }
            Destroy(gameObject);
        }
    }

    public void setGoldRectTransform(RectTransform goldRectTransform) {
        this.goldRectTransform = goldRectTransform;
    }

    public RectTransform getGoldRectTransform() {
        return goldRectTransform;
    }
}
