/*
 * Stores one Unity layer index with its bitmask, and declares an empty attribute for marking
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class SingleUnityLayer
{
	[SerializeField]
	private int m_LayerIndex;
	public int LayerIndex { get { return m_LayerIndex; } }

	public void Set (int _layerIndex)
	{
		// Only 1 to 31 is accepted, so 0 or an out-of-range value leaves the previous index.
		if (_layerIndex > 0 && _layerIndex < 32) {
			m_LayerIndex = _layerIndex;
		}
	}

	public int Mask { get { return 1 << m_LayerIndex; } }
}

public class LoadSceneEventAttribute: PropertyAttribute
{
	public LoadSceneEventAttribute ()
	{

	}
}
