/*
 * Moves the camera toward the Player-tagged object on x and y after every Update call.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    private Transform player;                   //玩家的位置对象

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    /// <summary>
    /// Covers deltaTime times 6 of the remaining gap each frame, and assigning a Vector2 sets z to
    /// 0.
    /// </summary>
    void LateUpdate()                                       //迟后update
    {
        //让摄像机在x，y轴缓慢的来到玩家位置(实现摄像机跟随)
        transform.position = Vector2.Lerp(transform.position, player.position, Time.deltaTime * 6);
    }
}
