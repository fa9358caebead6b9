/*
 * A food bowl: each touch adds two portions, EatFood removes one, and the food sprite shows up to
 * three portions. An itemNo of -1 hides the bowl.
 */
using UnityEngine;

public class BowlManager : FurnitureManager
{
    public CageManager cageManager;
    public UISprite foodSprite;
    public GameObject bowlObject;

    int foodCount = 0;
    int foodNo = 1;

    void Start()
    {
        Init();
        this.ChangeSprite(this.itemNo);
    }

    public void ChangeSprite(int itemNo)
    {
        this.itemNo = itemNo;

        bowlObject.SetActive(itemNo != -1);
        itemSprite.spriteName = "bowl_" + itemNo;
        this.ChangeFoodSprite(foodNo);
        this.UpdatePositionDatabase();
    }

    public void ChangeFoodSprite(int foodNo)
    {
        this.foodNo = foodNo;

        // foodCount is clamped here: a count below zero becomes zero and the food is hidden, and a
        // count above three becomes three and is redrawn by one recursive call.
        if (foodCount <= 0) {
            foodCount = 0;
            foodSprite.alpha = 0;
        } else if (foodCount >= 1 && foodCount <= 3) {
            foodSprite.alpha = 1;
            // The suffix counts down as food grows: one portion shows "_3" and three show "_1".
            foodSprite.spriteName = "food_" + foodNo + "_" + (4 - foodCount);
        } else if (foodCount >= 4) {
            foodCount = 3;
            ChangeFoodSprite(foodNo);
        }
    }

    void TouchEventDown()
    {
        // Touches are ignored while a cage window is open.
        if (cageManager.CheckWindowOpen()) {
            return;
        }

        if (foodCount < 3)
        {
            SoundManager.PlaySE("SetFood");
        }

        // For example, two portions plus two gives four, which ChangeFoodSprite clamps to three.
        foodCount += 2;
        this.ChangeFoodSprite(foodNo);
        cageManager.ClickBowl();
    }

    public void EatFood() {
        foodCount--;
        this.ChangeFoodSprite(foodNo);
    }

    public bool CanEat() {
        return foodCount > 0;
    }
}
