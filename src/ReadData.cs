/*
 * Hands out random display names from the ChineseName text resource, one per line, loaded in
 * Awake. A name stays in the in-use list until RemoveName frees it, and GetName does not return it
 * again until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ReadData : MonoBehaviour
{
    string[] datas;
    List<string> names = new List<string>();
    private void Awake()
    {
        ReadName();
    }

    private void ReadName()
    {
        // Splitting on '\n' alone leaves any '\r' at the end of each line.
        datas = Resources.Load<TextAsset>("ChineseName").ToString().Split('\n');
        if (datas == null)
        {
            return;
        }
    }

    public string GetName()
    {
        int index = UnityEngine.Random.Range(0, datas.Length);
        string name = datas[index];
        if (names.Contains(name))
        {
            // Retries by recursion until it draws a line that is not in use; it returns only once
            // such a line exists.
            return GetName();
        }
        names.Add(name);
        return name;
    }

    public void RemoveName(string name)
    {
        if (names.Contains(name))
        {
            names.Remove(name);
        }
    }
}
