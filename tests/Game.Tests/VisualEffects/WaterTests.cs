/*
 * Builds dynamic water meshes and runs the linear wave solver directly, checking vertex layout,
 * UVs, colours, tangents and normals. The tests also cover how obstruction bytes scale or stop the
 * wave and how grid sizes come from a resolution and an area.
 */
using IxdaRen.DynamicWaterSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.VisualEffects
{
	// The dynamic water mesh and the linear wave solver, called directly as the water component would.
	public class WaterTests : Scene
	{
		/// <summary>
		/// Plain flag holder so each test picks which mesh features are built.
		/// </summary>
		class Settings : IDynamicWaterSettings
		{
			public bool CalculateNormals { get; set; }
			public bool UseFastNormals { get; set; }
			public bool SetTangents { get; set; }
			public bool MeshBakeObstructionData { get; set; }
		}

		[Fact]
		public void MeshGridSnapsToTheEdge_FastNormalsFollowTheField()
		{
			Settings s = new Settings { CalculateNormals = true, UseFastNormals = true, SetTangents = true };
			// Resolution 10 over a 20 × 5 area gives an 11 × 3 grid: 33 vertices and 10 × 2 quads
			// × 2 triangles × 3 indices = 120.
			DynamicWaterMesh w = new DynamicWaterMesh(s, 10, new Vector2(20f, 5f));
			Mesh mesh = w.Mesh;
			Assert.Equal(33, mesh.vertexCount);
			Assert.Equal(120, mesh.triangles.Length);
			Assert.Equal(new Vector3(20f, 0f, 5f), mesh.vertices[32]);
			Assert.Equal(new Vector2(1f, 1f), mesh.uv[32]);
			// Vertex 16 is row 1, column 5: u = 5/10 = 0.5 and v = 2/5 = 0.4, since rows are
			// spaced by node size 2 and the last row snaps to 5.
			Assert.Equal(new Vector2(0.5f, 0.4f), mesh.uv[16]);
			Assert.Equal(new Color32(255, 0, 0, 0), mesh.colors32[7]);
			Assert.Equal(new Vector4(1f, 0f, 0f, 1f), mesh.tangents[0]);
			DynamicWaterMesh fine = new DynamicWaterMesh(s, 40, new Vector2(20f, 5f));
			float[] field = new float[41 * 11];
			// On the 41 × 11 fine grid this is row 5, column 20; its x neighbours differ by 0.2
			// over 1 unit, giving a normal of (0.2, 1, 0) normalised ≈ (0.196, 0.981, 0).
			int n = 5 * 41 + 20;
			field[n - 1] = 0.1f; field[n + 1] = -0.1f; field[n] = 0.05f;
			fine.UpdateMesh(field, null);
			Vector3 normal = fine.Mesh.normals[n];
			Assert.InRange(normal.x, 0.195f, 0.197f);
			Assert.InRange(normal.y, 0.979f, 0.982f);
			Assert.Equal(Vector3.up, fine.Mesh.normals[n + 2]);
			Assert.Equal(0.05f, fine.Mesh.vertices[n].y);
			field[n] = 1f;
			fine.UpdateMesh(field, null);
			Assert.Equal(0.05f, fine.Mesh.vertices[n].y);
		}

		[Fact]
		public void SolverSpreadsNeighbourHeights_ObstructionScalesOrBlocks()
		{
			float[] field = { 0, 1, 0, 1, 0, 1, 0, 1, 0 }, fresh = new float[9], speed = new float[9];
			float max;
			// The centre's four neighbours are all 1.
			LinearWaveEqueationSolver.Solve(field, fresh, speed, null, new Vector2Int(3, 3), 0.5f, 1f, out max);
			Assert.Equal(0.5f, fresh[4]);
			Assert.Equal(0.5f, speed[4]);
			Assert.Equal(0.5f, max);
			byte[] obstruction = new byte[9];
			obstruction[4] = 128;
			speed = new float[9];
			// Obstruction 128 scales the centre result by 128/255 together with the 0.9 factor.
			LinearWaveEqueationSolver.Solve(field, fresh, speed, obstruction, new Vector2Int(3, 3), 0.5f, 0.9f, out max);
			Assert.Equal(0.5f * 0.9f * 128f / 255f, fresh[4], 5);
			obstruction[4] = 0;
			// The array is now all zeros, so no node is updated: max stays negative infinity and
			// speed keeps the previous call's 0.5.
			LinearWaveEqueationSolver.Solve(field, fresh, speed, obstruction, new Vector2Int(3, 3), 0.5f, 1f, out max);
			Assert.Equal(float.NegativeInfinity, max);
			Assert.Equal(0.5f, speed[4]);
		}

		[Fact]
		public void BakedObstructionColoursAndGridRules()
		{
			Vector2Int grid;
			float node;
			GridMath.CalculateGrid(10, new Vector2(20f, 5f), out grid, out node);
			Assert.Equal(2f, node);
			Assert.Equal(11, grid.x);
			Assert.Equal(3, grid.y);
			byte[] obstruction = new byte[33];
			for (int i = 0; i < 33; i++) obstruction[i] = 200;
			obstruction[12] = 0;
			DynamicWaterMesh w = new DynamicWaterMesh(new Settings { MeshBakeObstructionData = true }, 10, new Vector2(20f, 5f), obstruction);
			// A zero obstruction shows in blue at full strength; other values such as 200 go into
			// red.
			Assert.Equal(new Color32(0, 0, 255, 0), w.Mesh.colors32[12]);
			Assert.Equal(new Color32(200, 0, 0, 0), w.Mesh.colors32[13]);
			// The 2D conversion truncates toward zero (2.7 → 2, −1.5 → −1), while the 3D one
			// rounds x from 2.7 to 3.
			Vector2Int t = new Vector2(2.7f, -1.5f);
			Vector3Int r = new Vector3(2.7f, -1.5f, 0.2f);
			Assert.Equal("{2, -1}", t.ToString());
			Assert.Equal(3, r.x);
		}
	}
}
