/*
 * Copies matchRect's sizeDelta, plus fixed width and height offsets, onto this RectTransform.
 * Start waits one frame and then copies once. In the editor with AllowEditing set, it copies again
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILayoutMatchParentSize : MonoBehaviour
{
    public RectTransform matchRect;

    public float widthOffset;
    public float heighOffset;
    public bool AllowEditing;

    RectTransform _rt;
    
    void Awake()
    {        
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;
        SetValues();
    }

    // Update is called once per frame
    void Update()
    {
        if(!Application.isEditor || ! AllowEditing) {
            return;
        }
        SetValues();
    }

    void SetValues()
    {
        if( _rt == null) {
            _rt = GetComponent<RectTransform>();
        }

        // sizeDelta equals the real size only when a rect's anchors meet. Example: matchRect
        // sizeDelta (200, 100) with offsets (10, −20) gives (210, 80).
        _rt.sizeDelta = matchRect.sizeDelta + new Vector2(widthOffset, heighOffset);
    }
}
