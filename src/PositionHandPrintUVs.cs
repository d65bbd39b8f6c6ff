/*
 * Whenever row or col changes, writes col/10 into red and row/10 into green of every vertex color
 * of the mesh; for example, row 3 and col 7 give (0.7, 0.3, 0, 0). Both start at 0, so nothing is
 * written until one of them is nonzero.
 */
using UnityEngine;

public class PositionHandPrintUVs : MonoBehaviour {
	public int row;
	public int col;
	private int lastRow;
	private int lastCol;

	void Update() {
		if(row != lastRow || col != lastCol) {
			// Reading MeshFilter.mesh gives this renderer its own mesh instance, so other objects
			// sharing the mesh keep their colors.
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			Color[] colors = meshFilter.mesh.colors;
			for(int i = 0; i < colors.Length; i++) {
				colors[i] = new Color((col + 0)/10f, (row + 0)/10f, 0, 0);
			}
			meshFilter.mesh.colors = colors;
			lastRow = row;
			lastCol = col;
		}

	}
}
