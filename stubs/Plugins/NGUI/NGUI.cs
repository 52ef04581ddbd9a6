// Stand-in for the NGUI plug-in: widgets, panels and camera as holders of what is set, and the NGUITools helpers.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

// NGUI 2.x: fades every widget under it.
public class UIPanelAlpha : MonoBehaviour
{
    float _alpha = 1f;
    public float alpha
    {
        get { return _alpha; }
        set { _alpha = value; foreach (var w in GetComponentsInChildren<UIWidget>(true)) w.alpha = value; }
    }
}

public class UICamera : MonoBehaviour
{
    public bool useMouse = true, useTouch = true;
}

public static class NGUITools
{
    // Activating turns on the children too, as NGUI does.
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) foreach (Transform child in go.transform) SetActive(child.gameObject, true);
        go.SetActive(state);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}
