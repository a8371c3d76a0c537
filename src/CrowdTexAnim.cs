/*
 * Plays a vertical flipbook on this renderer's shared materials. After waitTime seconds it moves
 * the main texture offset down one row every 1/FPS seconds, so every object using those materials
 * animates together. With numberOfFrames 4 the offset's y goes 0, -0.25, -0.5, -0.75 before the
 * row wraps back to 0.
 */
using UnityEngine;

public class CrowdTexAnim : MonoBehaviour
{
    public float waitTime = 0;

    public int numberOfFrames;

    public float FPS;
    public bool loop;
    public bool adjustUVs;


    float prevTime;
    float elapsedTime;
    float startTime;

    float posX;
    float posY;
    float row = 0;
    float currentFrame = 1;
    bool bypassUVs = false;

    void Start()
    {
        prevTime = Time.time;
        startTime = Time.time;

        elapsedTime = 0;



        if (bypassUVs == true)
        {

            Mesh mesh = GetComponent<MeshFilter>().mesh;
            Vector2[] uvs = mesh.uv;

            int uvCount = uvs.Length;

            for (int index = 0; index < uvCount; index++)
            {

                uvs[index].y = (uvs[index].y - 1) / numberOfFrames;

            }

        }

    }

    void Update()
    {
        elapsedTime = Time.time - prevTime;

        if (Time.time - startTime >= waitTime)
        {

            if (elapsedTime > 1 / FPS)
            {
                if (currentFrame <= numberOfFrames)
                {
                    prevTime = Time.time;

                    posY = row / numberOfFrames;

                    currentFrame++;

                    row++;

                    Vector2 uvOffset = new Vector2(posX, -posY);

                    for (int i = 0; i < renderer.sharedMaterials.Length; i++)
                    {

                        renderer.sharedMaterials[i].SetTextureOffset("_MainTex", uvOffset);

                    }


                    if (row >= numberOfFrames)
                    {
                        row = 0;
                    }


                }
            }

            // Without loop, currentFrame passes numberOfFrames after the last step and the frame
            // check above stops any further change; with loop the animation restarts at the first
            // row.
            if (loop && currentFrame > numberOfFrames)
            {
                currentFrame = 1;
                row = 0;
            }
        }
    }
}
