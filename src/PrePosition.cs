/*
 * Clears the nickname and record labels when the component starts.
 */
using UnityEngine;

public class PrePosition : MonoBehaviour
{
    public UILabel nickName;
    public UILabel record;
    void Start()
    {
        nickName.text = string.Empty;
        record.text = string.Empty;
    }
}
