// Stand-in for the NGUI widgets the scripts use (labels, event listeners, buttons, text lists, UIRoot,
// NGUITools.AddChild): plain MonoBehaviours holding their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public int width = 100;
}

// The host (or a test) clicks by calling listener.onClick(listener.gameObject).
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public State state;

    public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor { }

public class UITextList : MonoBehaviour
{
    public List<string> lines = new List<string>();

    public void Add(string text) { lines.Add(text); }
    public void Clear() { lines.Clear(); }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

public static class NGUITools
{
    // Instantiates the prefab under parent (keeping the prefab's name), reset to local zero, and activates it.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Engine.Build(prefab);
        go.name = prefab.name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.transform.parent = parent.transform;
        return go;
    }
}
