/*
 * Caches the owning RoleFunction in Awake, before RoleFunction.Start moves the trail under the
 * map.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
    //角色功能脚本缓存
    public RoleFunction roleFunction;

    void Awake()
    {
        roleFunction = transform.parent.GetComponent<RoleFunction>();
    }
}
