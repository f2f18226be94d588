/*
 * Places the round's pickups at start time. It copies the local positions of all roles listed by
 * Billboard, draws maxCount (5) of them at random without repeats into resultPos, and keeps the
 * rest in otherPos. It then spawns one pickup per drawn spot, each randomly a prop or an
 * invincible prop, with index i tying the pickup to slot i. Pickups later swap entries between the
 * two arrays as they move.
 */
using System;
using UnityEngine;

public class PropManager : MonoBehaviour {
    Billboard billboard;
    GameObject prop;
    GameObject invincibleProp;
    private int maxCount = 5;

    public Vector2[] roleOriginal;
    public Vector2[] resultPos;
    public Vector2[] otherPos;

    // Use this for initialization
    void Start () {
        billboard = transform.parent.Find("Camera/Billboard").GetComponent<Billboard>();
        roleOriginal = new Vector2[billboard.rolesList.Count];
        for (int i = 0; i < roleOriginal.Length; i++)
        {
            roleOriginal[i] = billboard.rolesList[i].localPosition;
        }
        resultPos = new Vector2[maxCount];
        for (int i = 0; i < maxCount; i++)
        {
            // Partial shuffle: each draw picks from the first Length - i unused entries, then
            // overwrites the picked slot with the last unused one. With 7 roles, draw 0 picks from
            // 0..6 and draw 1 from 0..5, so afterwards entries 0..Length-6 are exactly the unused
            // spots. At least maxCount roles are needed.
            int randomIndex = UnityEngine.Random.Range(0, roleOriginal.Length - i);
            resultPos[i] = roleOriginal[randomIndex];
            roleOriginal[randomIndex] = roleOriginal[roleOriginal.Length - 1 - i];
        }
        // roleOriginal has been reordered by the shuffle, and its first Length - maxCount entries
        // are the spots that were not drawn.
        otherPos = new Vector2[roleOriginal.Length - maxCount];
        for (int i = 0; i < roleOriginal.Length - maxCount; i++)
        {
            otherPos[i] = roleOriginal[i];
        }
        prop = Resources.Load("Prefab/prop", typeof(GameObject)) as GameObject;
        invincibleProp = Resources.Load("Prefab/invincibleProp", typeof(GameObject)) as GameObject;

        for (int i = 0; i < maxCount; i++)
        {
            GameObject go;
            int randomIndex = UnityEngine.Random.Range(0, 2);
            if (randomIndex == 0)
            {
                go = Instantiate(prop, transform);
                go.GetComponent<Prop>().index = i;
            }
            else
            {
                go = Instantiate(invincibleProp, transform);
                go.GetComponent<InvincibleProp>().index = i;
            }
            // Scale is reset to 1 after parenting to this transform.
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = resultPos[i];
        }
	}
}
