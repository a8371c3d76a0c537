/*
 * After each camera render, draws two blue 100-unit lines from the origin along the x and z axes
 * at height y, using an alpha-blended line material.
 */
using UnityEngine;

public class FoulBallLinesRenderer : MonoBehaviour
{
  private Material material;
  public float y = 0.005f;

  void OnPostRender()
  {
    // The material is built on the first render and reused afterwards.
    if (!material) {
      material = new Material(
          "Shader \"Lines/Colored Blended\"{   SubShader    {       Pass       {           Blend SrcAlpha OneMinusSrcAlpha            ZWrite Off Cull Off Fog { Mode Off }            BindChannels           {               Bind \"vertex\", vertex Bind \"color\", color           }       }   }}");
      material.hideFlags = HideFlags.HideAndDontSave;
      material.shader.hideFlags = HideFlags.HideAndDontSave;
    }

    material.SetPass(0);
    GL.Begin(GL.LINES);
    GL.Color(new Color(0f, 0f, 1f, 1f));
    GL.Vertex3(0f, this.y, 0f);
    GL.Vertex3(100f, this.y, 0f);
    GL.Vertex3(0f, this.y, 0f);
    GL.Vertex3(0f, this.y, 100f);
    GL.End();
  }
}
