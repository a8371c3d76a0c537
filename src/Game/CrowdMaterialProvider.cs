/*
 * Builds a weighted pool of crowd materials for each gender from a tagged template, and hands out
 * random picks from it. Each pool holds the template plus copies whose texture is shifted sideways
 * to show a different slice. Dispose destroys only those copies.
 */
using System;
using GameFramework;
using UnityEngine;

namespace Game
{
public class CrowdMaterialProvider : IDisposable
{
	private WeightedList<Material> []				_materials;

	public CrowdMaterialProvider(CrowdConstants constants)
	{
		// Indexed by (int)gender, so both Gender values used here must fall in the range 0 to 1.
		_materials = new WeightedList<Material>[2];

		var maleObj = GameObject.FindGameObjectWithTag("CrowdMaleMaterial");

		CreateMaterials(Gender.Male, maleObj, constants);
		
		var femaleObj = GameObject.FindGameObjectWithTag("CrowdFemaleMaterial");
		
		CreateMaterials(Gender.Female, femaleObj, constants);

  	}
	
	public void Dispose()
	{
		var count = _materials.Length;
		for (int i = 0; i < count; ++i)
		{
			// Starts at 1 so that the template at index 0, which this class did not create, is
			// kept.
			for (int j = 1; j < _materials[i].Count; ++j)
			{
				if(Application.isEditor)
					GameObject.DestroyImmediate(_materials[i][j]);
				else
					GameObject.Destroy(_materials[i][j]);
			}
		}
		
		_materials = null;
	}

	public Material PickRandomMaterial(Gender gender)
	{
		return _materials[(int)gender].PickRandom();
	}

	private void CreateMaterials(Gender gender, GameObject materialObj, CrowdConstants constants)
	{
		var materials = new WeightedList<Material>();
		
		_materials[(int)gender] = materials;
		
		if (materialObj != null)
		{
			var materialRef = materialObj.GetComponent<MaterialRef>();
			
			if(materialRef != null)
			{
				materials.Add(materialRef.Material, constants.OtherColorWeight);
				
				int divCount = constants.MaterialDivision;
				// Female pools always use 4 slices, which gives copies 1 to 3 offsets of 0.25, 0.5
				// and 0.75. Copies with an index below LocalColorStartIndex get the other-color
				// weight.
				if(gender == Gender.Female)
					divCount = 4;
				
				for (int i = 1; i < divCount; ++i)
				{
					var weight = i < constants.LocalColorStartIndex ? constants.OtherColorWeight : constants.LocalColorWeight;
					
					float offset = (float)i / (float)(divCount);
					
					var material = new Material(materialRef.Material);
					material.mainTextureOffset = new Vector2(offset, 0);
					
					materials.Add(material, weight);
				}
			}
		}
	}
}
}
