using UnityEngine;

/// <summary>
/// MipMapBias.cs
/// Allows changing the mipmap bias of textures, individually and in a group!
/// </summary>
[ExecuteInEditMode]
public class MipMapBias : MonoBehaviour
{
    /// <summary>
    /// One entry per material slot on the MeshRenderer, indexed the same way as sharedMaterials.
    /// </summary>
    public float[] Bias;
    public string[] MaterialSamplerNames;
    
    private MeshRenderer targetMesh;
    private float[] previousBias;
    private bool changedBias;
    
    // Apply the bias setting to the mesh
    public void ApplyBias(bool shared, bool printWarning = true)
    {
        // A new zeroed array is made on each call, so this compares against zeros, not the values
        // from the last call.
        previousBias = new float[Bias.Length];
        
        // look at our previous bias
        for (int i = 0; i < Bias.Length; ++i)
        {
            if (previousBias[i] != Bias[i])
            {
                changedBias = false;
            }
            
            previousBias[i] = Bias[i];
        }
        
        
        if (targetMesh == null)
        {
            targetMesh = GetComponent<MeshRenderer>();
        }
        
        if(targetMesh == null || MaterialSamplerNames == null)
        {
            Debug.Log("MipMapBias::ApplyBias() - state invalid. Not applying");
            return;
        }
        
        for(int i = 0; i < MaterialSamplerNames.Length; ++i)
        {
            // Get the texture from the requested material
            if(MaterialSamplerNames[i] != null)
            {
                // The array is sized from Bias, not from the material count. If Bias is longer
                // than sharedMaterials, the index goes out of range.
                Texture[] targetTexture = new Texture[Bias.Length];
                
                // Apply the mipmap bias to all materials in the mesh renderer by the bias setting request
                if (shared)
                {
                    for (int matIndex = 0; matIndex < targetTexture.Length; ++matIndex)
                    {
                        // make sure we have a sampler to work with
                        if((targetTexture[matIndex] = targetMesh.sharedMaterials[matIndex].GetTexture(MaterialSamplerNames[i])))
                        {
                            targetTexture[matIndex] = targetMesh.sharedMaterials[matIndex].GetTexture(MaterialSamplerNames[i]);
                        }
                        else
                        {
                            targetTexture[matIndex] = targetMesh.sharedMaterials[matIndex].GetTexture("_MainTex");
                        }
                    }
                }
                else
                {
                    for (int matIndex = 0; matIndex < targetTexture.Length; ++matIndex)
                    {
                        // make sure we have a sampler to work with
                        if((targetTexture[matIndex] = targetMesh.sharedMaterials[matIndex].GetTexture(MaterialSamplerNames[i])))
                        {
                            targetTexture[matIndex] = targetMesh.materials[matIndex].GetTexture(MaterialSamplerNames[i]);
                        }
                        else
                        {
                            targetTexture[matIndex] = targetMesh.materials[matIndex].GetTexture("_MainTex");
                        }
                    }
                }
                
                // Save the bias values into the texture
                if(targetTexture != null)
                {
                    for (int matIndex = 0; matIndex < Bias.Length; ++matIndex)
                    {
                        if(targetTexture[matIndex] != null)
                        {
                            // convert the texture bias if necessary to align with the shader's level of course
                            targetTexture[matIndex].mipMapBias = GraphicsSettings.ConvertTextureBias(Bias[matIndex]);
                        }
                    }
                }
                else if(printWarning)
                {
                    Debug.Log("MipMapBias::ApplyBias() - Cannot find sampler " + MaterialSamplerNames[i] + ". Not applying");
            }
        }
    }
    }
    
    public void Awake()
    {
        if (Bias == null)
        {
            // Throws if there is no MeshRenderer. The biases start at zero, one per material.
            Bias = new float[GetComponent<MeshRenderer>().sharedMaterials.Length];
        }
        
        // Gotta be someone
        if (MaterialSamplerNames == null)
        {
            MaterialSamplerNames = new string[1];
            // If no sampler names are given, the main texture is the default target.
            MaterialSamplerNames[0] = "_MainTex";
        }
    }
    
    // Use this for initialization
    void Start()
    {
        // Shared materials are used at start so that no material instances are made, and warnings
        // are silenced.
        ApplyBias(true, false);
    }
    
    // Get the map of all the textures on this object for editor usage
    public string[,] getTextures()
    {
        // Rows are sampler names and columns are material slots.
        string[,] textureMap = new string[MaterialSamplerNames.Length, Bias.Length];
        
        for(int i = 0; i < Bias.Length; ++i)
        {
            for(int j = 0; j < MaterialSamplerNames.Length; ++j)
            {
                if(GetComponent<MeshRenderer>().sharedMaterials[i].GetTexture(MaterialSamplerNames[j]))
                {
                    textureMap[j, i] = GetComponent<MeshRenderer>().sharedMaterials[i].GetTexture(MaterialSamplerNames[j]).name;
                }
                else
                {
                    textureMap[j, i] = "Texture Not Found";
                }
            }
        }
        
        return textureMap;
    }
}
