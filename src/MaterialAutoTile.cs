/*
 * Tiles the renderer's material by object size: a local scale of (100, 30) with the 50-unit
 * background type gives a texture scale of (2, 0.6).
 */
using UnityEngine;

public class MaterialAutoTile : MonoBehaviour
{
	public enum TextureType { Background_50units, Walls_15units, None }
	public TextureType textureType;
	
	public float _tileSize = 50;
		
	
	private void Awake()
	{
		switch (textureType)
		{
			case TextureType.Background_50units:
				_tileSize = 50;
				break;
			
			case TextureType.Walls_15units:
				_tileSize = 15;
				break;
		}
		
		renderer.material.mainTextureScale = transform.localScale / _tileSize;
	}
}
