/*
 * Scrolls one material's main texture diagonally while the renderer is enabled, offsetting it by
 * -p horizontally and 2p vertically as p grows with uvAnimationRate.x.
 */
using UnityEngine;

public class AnimatedUV : MonoBehaviour
{
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(0.3f, 0.3f);
    public string textureName1 = "BackgroundScroll";
    
    float mPosition = 0f;

    void Update()
    {
        if (renderer.enabled)
        {
            // Don't scroll if it's not on screen
            mPosition += uvAnimationRate.x * Time.deltaTime; 
            renderer.materials[materialIndex].mainTextureOffset = new Vector2(-mPosition, mPosition * 2);

            // Wraps after passing 1; at a rate of 0.3 that takes about 3.3 seconds.
            if (mPosition > 1)
            {
                mPosition = 0;
            }
        }
    }
}
