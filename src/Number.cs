/*
 * Shows a score with digit sprites that floats upward for 60 physics steps and then destroys
 * itself. setNum picks a sprite for each digit and hides the unused digit objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Number : MonoBehaviour {
    public Sprite[] numberSprite;
    public GameObject[] numberGameObject;
    private SpriteRenderer[] numberSpriteRenderer;
    private int count;

    void Awake() {
        int length = numberGameObject.Length;
        numberSpriteRenderer = new SpriteRenderer[length];
        for (int i = 0; i < length; i++) {
            numberSpriteRenderer[i] = numberGameObject[i].GetComponent<SpriteRenderer>();
        }
    }


    void FixedUpdate() {
        if (count < 60) {
            transform.Translate(0, 0.015f, 0);
        } else {
            Destroy(gameObject);
        }
        count++;
    }

    /// <summary>
    /// 设置数字显示
    /// </summary>
    public void setNum(int score) {
        List<int> unitDigitList = new List<int>();
        for (int i = 0; i < 12; i++) {
            // Digits come out least significant first: 305 gives 5, then 0, then 3. The loop stops
            // when the quotient reaches 0.
            int num = score / Pow(10, i);
            if (num > 0) {
                unitDigitList.Add(num % 10);
            } else {
                if (i == 0) {
                    // A score of zero, or any negative score, shows a single 0.
                    unitDigitList.Add(0);
                }
                break;
            }
        }

        for (int i = 0; i < unitDigitList.Count; i++) {
            // Reversing the order puts the most significant digit in slot 0, so for 305, slots 0,
            // 1 and 2 show 3, 0 and 5.
            setSprite(unitDigitList.Count - 1 - i, unitDigitList[i]);
        }
        for (int i = unitDigitList.Count; i < numberSpriteRenderer.Length; i++) {
            numberGameObject[i].SetActive(false);
        }

    }

    /// <summary>
    /// 设置数字显示
    /// </summary>
    private void setSprite(int numberSpriteRendererIndex, int numberSpriteIndex) {
        // A digit beyond the sprite array or a slot beyond the renderers is only logged.
        if (numberSpriteRendererIndex < numberSpriteRenderer.Length && numberSpriteIndex < numberSprite.Length) {
            numberSpriteRenderer[numberSpriteRendererIndex].sprite = numberSprite[numberSpriteIndex];
        } else {
            Debug.Log("下标越界");
        }
    }

    private int Pow(int x, int y) {
        int result = 1;
        for (int i = 0; i < y; i++) {
            result = result * x;
        }
        return result;
    }
}
