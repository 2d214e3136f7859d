/*
 * Shared helpers that convert int lists to and from separator-joined strings and parse uint lists.
 * IsTouchedGUIObjects tests whether the mouse position hits anything through the current
 * EventSystem's raycasters.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public static class CommonFunction
{
    public static string ListToString(List<int> strlist, char factor = ',')
    {
        StringBuilder result = new StringBuilder();
        // Every value, the last one included, is followed by the separator: [1,2] gives 1,2, which
        // ToStringList reads back as 1 and 2.
        for (int i = 0; i < strlist.Count; i++)
        {
            result.Append(strlist[i].ToString());
            result.Append(factor);
        }
        return result.ToString();
    }

    public static List<string> ToStringList(string str, char factor = ',')
    {
        List<string> sl = new List<string>();
        // Unlike ConfigParse.ToStringList, there is no null or 0 check here. Null throws, an empty
        // string gives an empty list, and 0 gives one entry.
        string[] arry = str.Split(factor);

        sl.AddRange(arry);

        if (string.IsNullOrEmpty(sl[sl.Count - 1]))
        {
            sl.RemoveAt(sl.Count - 1);
        }

        return sl;
    }

    public static List<int> ToIntList(string str, char factor = ',')
    {
        List<int> il = new List<int>();
        List<string> sl = ToStringList(str, factor);
        if (sl != null && sl.Count > 0)
        {
            int count = sl.Count;
            for (int i = 0; i < count; i++)
            {
                if (string.IsNullOrEmpty(sl[i]))
                    continue;
                int tmp = int.Parse(sl[i]);
                il.Add(tmp);
            }
        }


        return il;
    }

    public static List<uint> ToUintList(string str, char factor = ',')
    {
        List<uint> il = new List<uint>();
        List<string> sl = ToStringList(str, factor);
        if (sl != null && sl.Count > 0)
        {
            int count = sl.Count;
            for (int i = 0; i < count; i++)
            {
                if (string.IsNullOrEmpty(sl[i]))
                    continue;
                uint tmp = uint.Parse(sl[i]);
                il.Add(tmp);
            }
        }
        return il;
    }

    public static bool IsTouchedGUIObjects()
    {
        // EventSystem.current must exist, since it is dereferenced below to run RaycastAll.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        List<RaycastResult> list = new List< RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);

        // Any hit from any raycaster counts, whatever object it belongs to.
        return list.Count > 0;
    }
}
