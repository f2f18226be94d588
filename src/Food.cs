/*
 * A food item that relocates itself when eaten. When a head of a non-npc role touches it, it jumps
 * to a new random spot with a new sprite and grants that role a speed bonus that shrinks as the
 * role gets faster.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    private UISprite sprite;                    //食物的sprite组件
    private RoleFunction rf;                    //角色的脚本

    private void Start()
    {
        sprite = GetComponent<UISprite>();   //获取食物的sprite组件
        transform.localPosition = RandomPos();//初始化随机位置
    }

    /// <summary>
    /// 食物碰到头部时
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //npc不能跟食物交互
        if (other.tag == "npc")
            return;
        //碰到头部
        if (other.tag == "head")
        {
            rf = other.transform.parent.GetComponent<RoleFunction>();     //获取玩家的脚本属性
            transform.localPosition = RandomPos();            //随机新的位置
            //计算奖励速度
            if (rf.curSpeed < 1)
            {
                // Below speed 1, the bonus is 16 minus speed times 10, truncated, times 0.01. At
                // 0.5 that gives 11 * 0.01 = 0.11.
                rf.RewardSpeed(((int)(16 - rf.curSpeed * 10)) * 0.01f);             //奖励的速度
            }
            else if (rf.curSpeed >= 1 && rf.curSpeed < 1.5f)
            {
                // Same formula at a tenth of the scale: at 1.25, 16 - 12.5 truncates to 3, giving
                // 0.003.
                rf.RewardSpeed(((int)(16 - rf.curSpeed * 10)) * 0.001f);             //奖励的速度
            }
            else
            {
                rf.RewardSpeed(0.0001f);
            }
        }
    }
    /// <summary>
    /// 随机出食物的新位置
    /// </summary>
    private Vector2 RandomPos()
    {
        // Coordinates are integers from -1300 to 1299, and sprite indices 0 to 6 are picked
        // because integer Random.Range excludes the upper bound.
        Vector2 pos = new Vector2(Random.Range(-1300, 1300), Random.Range(-1300, 1300));
        //不能生成在出生点
        if (pos.x < 150 && pos.x > -150 && pos.y > -150 && pos.y < 150)
        {
            return RandomPos();
        }
        //随机换一种食物
        sprite.spriteName = "food_" + Random.Range(0, 7);
        return pos;
    }
}
