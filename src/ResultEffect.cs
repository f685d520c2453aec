/*
 * Forwards three events to whatever delegates are assigned, passing ChefIndex and FoodIndex to the
 * two gold callbacks. None of the three private methods is called inside this class. Each one does
 * nothing when its delegate is null.
 */
using UnityEngine;

public class ResultEffect : MonoBehaviour
{
    public int ChefIndex = 1;
    public int FoodIndex = 1;

    public delegate void OnUpdateGold(int chefIndex, int foodIndex);
    public OnUpdateGold onUpdateLevelGold;
    public OnUpdateGold onUpdateFinalGold;
    public delegate void OnAnimationEnd();
    public OnAnimationEnd onAnimationEnd;

    private void UpdateLevelGold()
    {
        if (onUpdateLevelGold != null)
            onUpdateLevelGold(ChefIndex, FoodIndex);
    }

    private void UpdateFinalGold()
    {
        if (onUpdateFinalGold != null)
            onUpdateFinalGold(ChefIndex, FoodIndex);
    }

    private void AnimationEnd()
    {
        if (onAnimationEnd != null)
            onAnimationEnd();
    }
}
