using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class FP_JerseyNumber : MonoBehaviour
{
    private Material _jerseyNumbersMaterial;

    [SerializeField]
    private int _number;

    public int Number
    {
        get { return _number; }
        set
        {
            // Clamps to 0–99 so the two-digit row and column maths stays in range; the material
            // exists only after Start, so earlier sets just store the value.
            _number = Mathf.Clamp(value, 0, 99);
            if (_jerseyNumbersMaterial != null)
                UpdateNumber();
        }
    }

    private void Start()
    {
        // In play mode each jersey gets its own material instance; in the editor the shared
        // material is edited directly.
        _jerseyNumbersMaterial = Application.isPlaying ? GetComponent<Renderer>().material : GetComponent<Renderer>().sharedMaterial;
        UpdateNumber();
    }

    private void UpdateNumber()
    {
        float column = Mathf.Repeat(_number, 10)/10f;
        // For 23, column = 3/10 = 0.3 and row = 0.9 − 0.2 + 0.01 = 0.71.
        float row = (.9f - (Mathf.Floor(_number/10f)/10))+.01f;
        
        _jerseyNumbersMaterial.SetFloat("_Row", row);
        _jerseyNumbersMaterial.SetFloat("_Column", column);
    }
}
