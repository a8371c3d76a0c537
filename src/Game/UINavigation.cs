/*
 * Tracks which cell of a grid of UI GameObjects has focus and moves that focus one item at a time
 * in four directions. Rows come from the outer list, and the column count comes from row 0. Each
 * Navigate method starts next to the focused cell and recurses cell by cell. It skips empty cells,
 * inactive items, items whose collider is off, and further cells holding the already focused
 * object, so one object may span several cells. Past an edge, LoopType decides whether the search
 * wraps; SetCurrentFocusItem must set a focus first, as every Navigate call returns at once
 * without one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game {
  /// <summary>
  /// Grid position of a cell; GetItemCoordinates leaves both fields at -1 when the object is not in
  /// the grid.
  /// </summary>
  public struct NavCoordinates {
    public int Row { get; set; }
    public int Col { get; set; }
  }

  public class UINavigation {

    /// <summary>
    /// The column count is read from row 0 only, so every row is expected to hold at least _maxCol
    /// entries; the scans and GetItem index up to it.
    /// </summary>
    private int _maxRow = 0;
    private int _maxCol = 0;
    /// <summary>
    /// -1 in either index means no focus, which is what HasFocus checks.
    /// </summary>
    private int _currentRowFocus = -1;
    private int _currentColFocus = -1;
    private eLoopType _loopType;
    public List<List<GameObject>> Map { get; private set; }

    public eLoopType LoopType { get { return _loopType; } }

    /// <summary>
    /// Horizontal lets Left/Right wrap from one end of a row to the other, Vertical does the same
    /// for Up/Down.
    /// </summary>
    public enum eLoopType {
      None,
      Horizontal,
      Vertical,
      HorizontalAndVertical
    };

    public UINavigation(List<List<GameObject>> mapNav, eLoopType loopType = eLoopType.None) {
      _currentRowFocus = -1;
      _currentColFocus = -1;
      _loopType = loopType;

      Map = mapNav;
      _maxRow = Map.Count;
      _maxCol = Map.Count == 0 ? 0 : Map[0].Count;
    }

    /// <summary>
    /// A null object clears focus; an object not found in the grid leaves the previous focus
    /// unchanged.
    /// </summary>
    public void SetCurrentFocusItem(GameObject go) {

      if (go == null) {
        _currentRowFocus = -1;
        _currentColFocus = -1;
        return;
      }
      
      NavCoordinates coordinates = GetItemCoordinates(go);
      if(coordinates.Row != -1 && coordinates.Col != -1) {
        _currentRowFocus = coordinates.Row;
        _currentColFocus = coordinates.Col;
      }
    }
    
    public bool HasFocus() {
      if (_currentRowFocus == -1 || _currentColFocus == -1)
        return false;

      return true;
    }

    /// <summary>
    /// The object's own active flag must be set and, if it or a child has a collider, that first
    /// collider must be enabled; items without any collider depend on activeSelf alone.
    /// </summary>
    private bool IsItemEnabled(GameObject go) {

      bool isItemEnabled = go.activeSelf;

      Collider collider = go.GetComponentInChildren<Collider>();
      if(collider != null) 
        isItemEnabled &= collider.enabled;

      return isItemEnabled;
    }

    /// <summary>
    /// Out-of-range indices give null instead of throwing; a cell inside the grid may still hold
    /// null.
    /// </summary>
    public GameObject GetItem(int row, int col) {
      if (row > _maxRow - 1 || row < 0)
        return null;

      if (col > _maxCol - 1 || col < 0)
        return null;

      var go = Map[row][col];

      return go;
    }

    /// <summary>
    /// The break only leaves the column loop, so an object present in several rows is reported at
    /// its last such row, first column. An exception during the scan ends it with what was found so
    /// far.
    /// </summary>
    public NavCoordinates GetItemCoordinates(GameObject go) {

      var coordinates = new NavCoordinates();
      coordinates.Row = -1;
      coordinates.Col = -1;

      try {

        for (int rowIdx = 0; rowIdx < _maxRow; rowIdx++) {
          for (int colIdx = 0; colIdx < _maxCol; colIdx++) {

            var temp = Map[rowIdx][colIdx];

            if (temp == go) {
              coordinates.Row = rowIdx;
              coordinates.Col = colIdx;
              break;
            }
          }
        }
      } 
      catch {}

      return coordinates;
    }

    public GameObject GetCurrentFocusItem() {
      if (!HasFocus())
        return null;

      var go = Map[_currentRowFocus][_currentColFocus];

      return go;
    }

    /// <summary>
    /// Counts distinct enabled objects, so [A, A, null, B] with B disabled gives 1. The wrap checks
    /// require more than one, because a row whose only item is the focused one would otherwise wrap
    /// endlessly.
    /// </summary>
    private int GetNumberOfActiveItemsOnRow(int rowId) {

      int itemCount = 0;
      var itemsAdded = new List<GameObject>();

      for (int colIdx = 0; colIdx < _maxCol; colIdx++) {

        var go = Map[rowId][colIdx];
        if (go == null)
          continue;

        if (!IsItemEnabled(go))
          continue;

        bool isAdded = false;
        for (int i = 0; i < itemsAdded.Count; i++) {

          if (go == itemsAdded[i]) {

            isAdded = true;
            break;
          }
        }

        if (isAdded)
          continue;

        itemsAdded.Add(go);
        itemCount++;
      }

      return itemCount;
    }

    private int GetNumberOfActiveItemsOnCol(int colId) {

      int itemCount = 0;
      var itemsAdded = new List<GameObject>();

      for (int rowIdx = 0; rowIdx < _maxRow; rowIdx++) {

        var go = Map[rowIdx][colId];
        if (go == null)
          continue;

        if (!IsItemEnabled(go))
          continue;

        bool isAdded = false;
        for (int i = 0; i < itemsAdded.Count; i++) {

          if (go == itemsAdded[i]) {

            isAdded = true;
            break;
          }
        }

        if (isAdded)
          continue;

        itemsAdded.Add(go);
        itemCount++;
      }

      return itemCount;
    }

    /// <summary>
    /// fromCol is -1 for a user call, starting one column right of the focus. Example: row [A, A,
    /// B] focused on column 0; column 1 holds A again and is skipped, so focus lands on column 2.
    /// </summary>
    public void NavigateRight(int fromCol = -1) {

      if (!HasFocus()) {
        return;
      }

      int col = fromCol >= 0 ? fromCol : _currentColFocus + 1;

      if (col <= _maxCol - 1) {

        var go = GetItem(_currentRowFocus, col);
        if (go != null && IsItemEnabled(go)) {
          if (go != GetCurrentFocusItem()) {
            _currentColFocus = col;
          } else {
            NavigateRight(col + 1);
          }
        } else {
          NavigateRight(col + 1);
        }
      } else {

        if (_loopType == eLoopType.Horizontal || _loopType == eLoopType.HorizontalAndVertical) {
          if (_maxCol > 1 && GetNumberOfActiveItemsOnRow(_currentRowFocus) > 1) {
            NavigateRight(0);
          }
        }
      }
    }

    /// <summary>
    /// Mirror of NavigateRight toward column 0; the final else branch is reached only by a user
    /// call made with focus on column 0.
    /// </summary>
    public void NavigateLeft(int fromCol = -1) {


      if (!HasFocus()) {
        return;
      }

      int col = fromCol >= 0 ? fromCol : _currentColFocus - 1;

      if (col >= 0) {

        var go = GetItem(_currentRowFocus, col);
        if (go != null && IsItemEnabled(go)) {
          if (go != GetCurrentFocusItem()) {
            _currentColFocus = col;
          } else {
            // Column 0 wraps here directly, since passing -1 would restart from the focus.
            if (col > 0)
              NavigateLeft(col - 1);
            else if ((_loopType == eLoopType.Horizontal || _loopType == eLoopType.HorizontalAndVertical) &&
                     _maxCol > 1 && GetNumberOfActiveItemsOnRow(_currentRowFocus) > 1)
              NavigateLeft(_maxCol - 1);
          }
        } else {
          if (col > 0)
            NavigateLeft(col - 1);
          else if ((_loopType == eLoopType.Horizontal || _loopType == eLoopType.HorizontalAndVertical) &&
                   _maxCol > 1 && GetNumberOfActiveItemsOnRow(_currentRowFocus) > 1)
            NavigateLeft(_maxCol - 1);
        }
      } else {
        if (_loopType == eLoopType.Horizontal || _loopType == eLoopType.HorizontalAndVertical) {
          if (_maxCol > 1 && GetNumberOfActiveItemsOnRow(_currentRowFocus) > 1) {
            NavigateLeft(_maxCol - 1);
          }
        }
      }
    }

    /// <summary>
    /// Same search along the focused column; Map is indexed directly because the row was already
    /// checked against _maxRow.
    /// </summary>
    public void NavigateDown(int fromRow = -1) {
      if (!HasFocus()) {
        return;
      }

      int row = fromRow >= 0 ? fromRow : _currentRowFocus + 1;

      if (row <= _maxRow - 1) {

        var go = Map[row][_currentColFocus];
        if (go != null && IsItemEnabled(go)) {
          if (go != GetCurrentFocusItem()) {
            _currentRowFocus = row;
          } else {
            NavigateDown(row + 1);
          }
        } else {
          NavigateDown(row + 1);
        }
      } else {

        if (_loopType == eLoopType.Vertical || _loopType == eLoopType.HorizontalAndVertical) {
          if (_maxRow > 1 && GetNumberOfActiveItemsOnCol(_currentColFocus) > 1) {
            NavigateDown(0);
          }
        }
      }
    }

    /// <summary>
    /// Example: focus on row 2 with rows 1 and 0 disabled; row 1 fails, NavigateUp(0) fails, then
    /// NavigateUp(-1, false) forces row -1 and wraps to _maxRow - 1, where a plain -1 would restart
    /// above the focus.
    /// </summary>
    public void NavigateUp(int fromRow = -1, bool isFirstEnabled = true) {
      if (!HasFocus()) {
        return;
      }

      int row;

      if (fromRow >= 0)
        row = fromRow;
      else
        row = isFirstEnabled ? _currentRowFocus - 1 : -1;

      if (row >= 0) {

        var go = Map[row][_currentColFocus];
        if (go != null && IsItemEnabled(go)) {
          if (go != GetCurrentFocusItem()) {
            _currentRowFocus = row;
          } else {
            if (row > 0)
              NavigateUp(row - 1);
            else
              NavigateUp(row - 1, false);
          }
        } else {
          if (row > 0)
            NavigateUp(row - 1);
          else
            NavigateUp(row - 1, false);
        }
      } else {

        if (_loopType == eLoopType.Vertical || _loopType == eLoopType.HorizontalAndVertical) {
          if (_maxRow > 1 && GetNumberOfActiveItemsOnCol(_currentColFocus) > 1) {
            NavigateUp(_maxRow - 1);
          }
        }
      }
    }

    /// <summary>
    /// Only the grid reference is dropped; the counts and focus indices keep their values.
    /// </summary>
    public void Destroy() {
      Map = null;
    }
  }
}
