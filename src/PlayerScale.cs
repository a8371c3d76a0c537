/*
 * Holds an integer scale value, serialized and exposed through ScaleValue, and tracks the last
 * value processed. Start calls UpdateScale once, and Update calls it again whenever the value
 * differs from _previousScale. UpdateScale records the current value as _previousScale and returns
 * early at its local flag check.
 */
using UnityEngine;

public class PlayerScale : MonoBehaviour
{
	public int ScaleValue
	{
		get { return _scaleValue; }
		set { _scaleValue = value; }
	}

	private void UpdateScale()
	{
		bool bPreviousScaleJustWorks = true;
		if(bPreviousScaleJustWorks)
		{
			_previousScale = _scaleValue;
			return;
		}
		
		
		
		
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>();
		int nVertexesAltered = 0;
		
		foreach (SkinnedMeshRenderer mr in smrs)
		{
			if(mr.sharedMesh != null)
			{
			int nBlendShapeCount = mr.sharedMesh.blendShapeCount;
			
			for(int nBlendShapeIdx = 0; nBlendShapeIdx < nBlendShapeCount; ++nBlendShapeIdx)
			{
				string sBlendShapeName = mr.sharedMesh.GetBlendShapeName(nBlendShapeIdx);
				
				if(sBlendShapeName.EndsWith(".BlendShape"))
				{
					//clamp our scale between zeroish and maxish our if our helmet/cap, max
					float fBlendShapeValue = Mathf.Clamp(_scaleValue, 0, _maxBlend);
					if (sBlendShapeName.Contains("Helmet") | sBlendShapeName.Contains("BaseballCap"))
					{
						fBlendShapeValue = _maxBlend;
					}

					mr.SetBlendShapeWeight(nBlendShapeIdx, fBlendShapeValue);
					nVertexesAltered++;
				}
				else if(sBlendShapeName.EndsWith(".Corrective"))
				{
					//think of the corrective curve as output values from 0-100
					//map the scale blendshape to those values and then convert 
					//them back to a range from 0-99
					float fPercentage = _correctiveCurve.Evaluate(_scaleValue) / 100f;
					float fBlendShapeValue = fPercentage * _maxBlend;
					fBlendShapeValue = Mathf.Clamp(fBlendShapeValue, 0, _maxBlend);
					
					mr.SetBlendShapeWeight(nBlendShapeIdx, fBlendShapeValue);
				}
			}
			}
		}
		
		_previousScale = _scaleValue;
	}
	
	void Start () 
	{
		UpdateScale();
	}
	
	
	void Update () 
	{
		// This is an integer comparison, so setting ScaleValue to its current value triggers
		// nothing.
		if(_scaleValue != _previousScale)
		{
			UpdateScale();
		}
	}
	
	const float _maxBlend = 99f;
	const float _minBlend = 0f;
	const float _midBlend = 49.5f;
	
	/// <summary>
	/// Matches the default _scaleValue, which is 49 because the int cast truncates 49.5.
	/// </summary>
	int _previousScale = 49;
	
	[UnityEngine.SerializeField]
	private int _scaleValue = (int)_midBlend;
	
	[UnityEngine.SerializeField]
	AnimationCurve _correctiveCurve;
}
