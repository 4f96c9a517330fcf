/*
 * Describes a two-button choice prompt: its text, button labels and callbacks. proSelectInfo links
 * each prompt to the one shown before it, forming a back chain.
 */
using UnityEngine;

/// <summary>
/// 选择提示信息类
/// </summary>
public class clSelectInfo
{
    //选择文本信息
    public string selectText;
    //右按钮信息
    public string rightButtonText;
    //左按钮信息
    public string leftButtonText;
    //左按钮回调函数
    public delSelectCallBack leftCallBack;
    //右按钮回调函数
    public delSelectCallBack rightCallBack;
    //上一级界面
    public clSelectInfo proSelectInfo;

    public clSelectInfo(string selectText,string rightButtonText,string leftButtonText,delSelectCallBack leftCallBack,delSelectCallBack rightCallBack,clSelectInfo proSelectInfo = null)
    {
        this.selectText = selectText;
        this.rightButtonText = rightButtonText;
        this.leftButtonText = leftButtonText;
        this.leftCallBack = leftCallBack;
        this.rightCallBack = rightCallBack;
        this.proSelectInfo = proSelectInfo;

    }
    /// <summary>
    /// 创建上一级选择界面
    /// </summary>
    public void CreateProSelectInfo()
    {
        // Copies the current values into a new node that keeps the old link, so repeated calls
        // stack prompts, and this object can then be overwritten without losing the previous one.
        proSelectInfo = new clSelectInfo(selectText, rightButtonText, leftButtonText, leftCallBack, rightCallBack,proSelectInfo);
    }

    /// <summary>
    /// 替代创建，直接赋值
    /// </summary>
    public void SetSelectInfo(string selectText, string rightButtonText, string leftButtonText, delSelectCallBack leftCallBack, delSelectCallBack rightCallBack)
    {
        // proSelectInfo is left untouched here, so call CreateProSelectInfo first to keep the
        // current prompt reachable.
        this.selectText = selectText;
        this.rightButtonText = rightButtonText;
        this.leftButtonText = leftButtonText;
        this.leftCallBack = leftCallBack;
        this.rightCallBack = rightCallBack;
    }
}
