/*
 * Loads the food prefab from Resources and creates maxCount (150) copies under this transform at
 * start. These copies are reused because each Food relocates itself when eaten.
 */
using UnityEngine;

/// <summary>
/// 产生大量食物，后续靠食物的Random位置分布，实现食物源源不断
/// </summary>
public class FoodManager : MonoBehaviour
{
    private GameObject food;        //食物
    private int maxCount = 150;      //一开始食物的生成数量

    private void Start()
    {
        food = Resources.Load("Prefab/food", typeof(GameObject)) as GameObject;
        //产生大量食物
        for (int i = 0; i < maxCount; i++)
        {
            GameObject go = Instantiate(food, this.transform);
            // Reusing the prefab name drops the "(Clone)" suffix that Instantiate adds.
            go.name = food.name;
            go.transform.localScale = new Vector3(1, 1, 1);
            //后面靠食物的Random位置分布，实现食物源源不断
        }
    }
}
