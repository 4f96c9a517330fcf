using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新手引导面板，guidList 按 enGuidIndex 排列
/// </summary>
public class GuidPanel : MonoBehaviour
{
    public List<GuidItem> guidList = new List<GuidItem>();

    //隐藏所有引导步骤
    public void Init()
    {
        foreach (GuidItem item in guidList)
        {
            item.gameObject.SetActive(false);
        }
    }
}
