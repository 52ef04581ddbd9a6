/*
 * Sizes a GridLayoutGroup's cell height so that numberOfRows rows, their vertical spacing and the
 * top and bottom padding exactly fill this RectTransform's height; cell width is left alone. The
 * height is recomputed on enable and whenever an Inspector value changes. In the editor, where
 * ExecuteInEditMode applies, it is also recomputed every frame. Component references are fetched
 * lazily by CheckAndInitComponents, which each entry point calls first. After each resize a
 * snapshot of rect, padding, spacing and cell size is cached for GridComponentChanged to compare
 * against.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ExecuteInEditMode]
[RequireComponent(typeof(GridLayoutGroup))]

public class UIGridAdjustments : MonoBehaviour
{
    public int numberOfRows;

    int _lastRowNumber;
    GridLayoutGroup _grid;
    RectTransform _gridRect;

    Rect _prevGridRect;
    RectOffset _prevGridPadding;
    Vector2 _prevGridCellSize;
    Vector2 _prevGridSpacing;


	void Awake() {
        CheckAndInitComponents();		
	}

    void OnEnable() {
        CheckAndInitComponents();        
        // Marks the layout for rebuild so the grid lays out its children again with the new cell
        // size.
        LayoutRebuilder.MarkLayoutForRebuild(  GetComponent<RectTransform>());

        UpdateCellHeight();
    }


 

    void OnValidate() {
        CheckAndInitComponents();
        if(Application.isEditor) {
            UpdateCellHeight();
        }
    }

    void Start()
    {                

    }

    void Update() {        
        if (Application.isEditor) {
            CheckAndInitComponents();
            UpdateCellHeight();
        }
    }

    void UpdateCellHeight() {
        CheckAndInitComponents();
        // Only the y of cellSize changes; the x value set in the Inspector is kept.
        _grid.cellSize = new Vector2(_grid.cellSize.x, CalcCellHeight());


        // Update Cache
        _prevGridRect = _gridRect.rect;
        _prevGridPadding = _grid.padding;
        _prevGridSpacing = _grid.spacing;
        _prevGridCellSize = _grid.cellSize;
    }

    /// <summary>
    /// Example: rect height 500, spacing.y 10, 3 rows and padding 10 at top and bottom. That gives
    /// 500 − 20 − 20 = 460, so each cell is 460 / 3 ≈ 153.3.
    /// </summary>
    float CalcCellHeight() {
        RectTransform gridRect = GetComponent<RectTransform>();

        float height = gridRect.rect.height;
        height -= _grid.spacing.y * (numberOfRows - 1);
        height -= _grid.padding.top + _grid.padding.bottom;  // Remove Padding;
        float cellHeight = height / numberOfRows;
        return cellHeight;                
    }

    void CheckAndInitComponents() {
        // References are fetched again whenever either one is null, and the cached snapshot is
        // reset to zeros at the same time.
        if( _grid == null || _gridRect == null) {
            _grid = GetComponent<GridLayoutGroup>();
            _gridRect = GetComponent<RectTransform>();

            // Cache values to test for changes
            _prevGridRect = new Rect();
            _prevGridPadding = new RectOffset();
            _prevGridSpacing = Vector2.zero;
            _prevGridCellSize = Vector2.zero;
        }
    }

    /// <summary>
    /// Returns true as soon as any cached value differs from the grid's current rect, spacing, cell
    /// size, any padding side or row count.
    /// </summary>
    bool GridComponentChanged() {

        if(_prevGridRect != _gridRect.rect) {
            return true;
        }

        if(_prevGridSpacing != _grid.spacing) {
            return true;
        }

        if(_prevGridCellSize != _grid.cellSize) {
            return true;
        }

        if(_prevGridPadding.top != _grid.padding.top || _prevGridPadding.bottom != _grid.padding.bottom
            || _prevGridPadding.left != _grid.padding.left || _prevGridPadding.right != _grid.padding.right) {
            return true;
        }

        if(_lastRowNumber != numberOfRows) {
            return true;
        }

        return false;        
    }
}
