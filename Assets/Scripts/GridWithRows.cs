/*
 * Lays out cells row by row, with Columns cells per row, by cloning a hidden row template and a
 * hidden cell template.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridWithRows:MonoBehaviour
{
	public GameObject Row;
	public GameObject CellObj;
	public int Columns;

	private int index;

	private List<GameObject> _rows;

	public void Start()
	{
		CellObj.SetActive(false);
		Row.SetActive(false);
		

	}

	/// <summary>
	/// The cell index divided by Columns gives the row: with 4 columns, cell 5 goes into row 1.
	/// Only one row is added per call, which keeps up because cells are added one at a time.
	/// Columns must be above zero.
	/// </summary>
	public GameObject AddCell()
	{
		if (_rows == null)
		{
			_rows = new List<GameObject>();
		}

		int currentRow = index / Columns;

		if (currentRow >= _rows.Count)
		{
			AddRow();
		}

		GameObject temp = Instantiate(CellObj, _rows[currentRow].transform);
		temp.name = $"GridCell{index}";
		temp.gameObject.SetActive(true);
		index++;
		return temp;
	}

	/// <summary>
	/// Clones the row next to the template, orders it after the earlier clones and hides its first
	/// child. It needs _rows to exist, which AddCell and FillRowsTo ensure.
	/// </summary>
	public void AddRow()
	{
		GameObject row = Instantiate(Row, Row.transform.parent);
		row.transform.SetSiblingIndex(_rows.Count + 1);
		row.transform.GetChild(0).gameObject.SetActive(false);

		_rows.Add(row);
		
		
		row.SetActive(true);
	}

	public void FillRowsTo(int rows)
	{
		if (_rows == null)
		{
			_rows = new List<GameObject>();
		}

		for (int i = _rows.Count; i < rows; i++)
		{
			AddRow();
		}
	}

	/// <summary>
	/// Destroys the cloned rows and restarts numbering at 0; the templates stay.
	/// </summary>
	public void Clear()
	{
		if (_rows == null)
			return;

		index = 0;
		foreach (var row in _rows)
		{
			Destroy(row);
		}
		
		_rows.Clear();
	}
}
