/*
 * Turns shadows off only while this camera renders, saving the shadow distance and cascade count
 * before rendering and restoring them afterwards.
 */
using UnityEngine;

public class NoShadow : MonoBehaviour
{
	private float _previousShadowDistance;
	private int _previousShadowCascades;

	private void OnPreRender()
	{
		_previousShadowDistance = QualitySettings.shadowDistance;
		_previousShadowCascades = QualitySettings.shadowCascades;

		QualitySettings.shadowDistance = 0;
		QualitySettings.shadowCascades = 0;
	}

	private void OnPostRender()
	{
		QualitySettings.shadowDistance = _previousShadowDistance;
		QualitySettings.shadowCascades = _previousShadowCascades;
	}
}
