/*
 * Finds the terrain layer painted at a world position. The constructor copies the active terrain's
 * full alphamap once. GetTextureID scales X and Z into alphamap cells (held inside the map) and returns the first layer
 * weighted over 0.5, or 0 when none is.
 */
using UnityEngine;

public class TerrainTexture
{
	private TerrainData mTerrainData;

	private Terrain myTerain;

	private int mNumTextures;

	private float[,,] mSplatmapData;

	private Vector3 TerrainCord = default(Vector3);

	private Vector3 terPosition;

	private int alphamapWidth;

	private int alphamapHeight;

	public TerrainTexture()
	{
		myTerain = Terrain.activeTerrain;
		terPosition = myTerain.transform.position;
		mTerrainData = myTerain.terrainData;
		alphamapWidth = mTerrainData.alphamapWidth;
		alphamapHeight = mTerrainData.alphamapHeight;
		mSplatmapData = mTerrainData.GetAlphamaps(0, 0, alphamapWidth, alphamapHeight);
		// The array length is rows times columns times layers, so dividing by the cell count gives
		// the layer count.
		mNumTextures = mSplatmapData.Length / (alphamapWidth * alphamapHeight);
	}

	public int GetTextureID(Vector3 playerPos)
	{
		// Example: terrain size 100, map width 512 and offset 50 give cell 256.
		TerrainCord.x = (playerPos.x - terPosition.x) / mTerrainData.size.x * alphamapWidth;
		TerrainCord.z = (playerPos.z - terPosition.z) / mTerrainData.size.z * alphamapHeight;
		int result = 0;
		for (int i = 0; i < mNumTextures; i++)
		{
			if (mSplatmapData[Mathf.Clamp((int)TerrainCord.z, 0, alphamapHeight - 1), Mathf.Clamp((int)TerrainCord.x, 0, alphamapWidth - 1), i] > 0.5f)
			{
				result = i;
				break;
			}
		}
		return result;
	}
}
