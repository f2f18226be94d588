/*
 * A pickup that raises a role's invincibleCount and then moves to another free spot. Its slots
 * come from the PropManager on its parent: resultPos[index] holds this prop's current position,
 * and otherPos holds unused positions. RandomPos swaps the two, so a spot is never taken by two
 * props. Start needs that parent PropManager and a sibling of the parent named obstacleManager.
 */
using UnityEngine;

public class InvincibleProp : MonoBehaviour
{
    private UISprite sprite;                            //显示
    private BoxCollider2D box;                          //碰撞体

    private ObstacleManager obstacleManager;            //障碍物管理器
    private PropManager propManager;                    //道具管理器
    public int index;                                             //道具自身序列号

    /// <summary>
    /// This is the default cap on invincibleCount; roles with the propGain skill may hold 3.
    /// </summary>
    private int maxPropCount = 2;

    private void Start()
    {
        sprite = GetComponent<UISprite>();
        box = GetComponent<BoxCollider2D>();

        //获取到"障碍物管理器"
        obstacleManager = transform.parent.parent.Find("obstacleManager").GetComponent<ObstacleManager>();
        //获取到父物体的"道具管理器"
        propManager = transform.parent.GetComponent<PropManager>();
        //显示开启
        sprite.enabled = true;
        box.enabled = true;
    }
    /// <summary>
    /// 角色碰撞到道具
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "head")
        {
            // At the cap the pickup is still consumed and moved, but the count stays the same.
            int roleMaxPropCount = maxPropCount;
            if (other.transform.parent.GetComponent<RoleFunction>().useSkill == "propGain")
            {
                roleMaxPropCount = 3;
            }
            //无敌球数未达到上限才能继续叠加
            if (other.transform.parent.GetComponent<RoleFunction>().invincibleCount < roleMaxPropCount)
            {
                other.transform.parent.GetComponent<RoleFunction>().invincibleCount++;
                if (other.transform.parent.tag == "Player")
                {
                    // Only the Player's label is refreshed.
                    other.transform.parent.GetComponent<PlayerController>().UpdateInvincibleLable();
                }
            }
            RandomPos();
        }
    }
    /// <summary>
    /// 随机显示位置
    /// </summary>
    private void RandomPos()
    {
        // For example, with this prop at resultPos[index] = A and otherPos[random] = B, it moves
        // to B, resultPos[index] becomes B and otherPos[random] becomes A, freeing A for later
        // draws. index must be a valid resultPos index.
        int random = Random.Range(0, propManager.otherPos.Length);              //随机序列
        //将本道具的位置设为，被挑选中的位置
        transform.localPosition = propManager.otherPos[random];    //实现随机位置
        //保存本道具的初始位置
        Vector2 temp = propManager.resultPos[index];
        //本道具的编号位置 设为 被选到的位置
        propManager.resultPos[index] = propManager.otherPos[random];
        //被选到的位置 设置为 本道具的初始位置，达成交换目的
        propManager.otherPos[random] = temp;
    }



}
