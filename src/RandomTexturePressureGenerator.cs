/*
 * Every frame, in edit mode too, rewrites each pixel of the target texture: it clears all channels
 * to zero, stamps blue within radius 10 of a random point on the frame Space is pressed, writes a
 * sine wave into column 1 while S is held, and then sets alpha to 1 along the border.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RandomTexturePressureGenerator : MonoBehaviour
{
    public TemporaryTexture2D target;

    void Update()
    {
        if ( !target )
        {
            return;
        }
        Texture2D texture = target.texture;

        if ( !texture )
        {
            return;
        }

        Vector2 randPos = new Vector2(Random.value * target.width, Random.value * target.height);

        float impactRadius = 10f;
        float pressure = 1f;

        for ( int i = 0; i < target.width; i++ )
        {
            for ( int j = 0; j < target.height; j++ )
            {
                float distance = Vector2.Distance(new Vector2(i, j), randPos);

                texture.SetPixel(i, j, new Color(0, 0, 0, 0));
                if ( Input.GetKeyDown(KeyCode.Space) )
                {
                    texture.SetPixel(i, j, new Color(0, 0, distance < impactRadius ? 1f : 0f * pressure, 0));
                }
            }
        }

        if ( Input.GetKey(KeyCode.S) )
        {
            for ( int i = 0; i < target.height; i++ )
            {
                // The wave spans four periods over the height and its amplitude follows
                // sin(Time.time).
                texture.SetPixel(1, i, new Color(0, 0, Mathf.Sin((float)i / (float)target.height * 2f * Mathf.PI * 4f) * Mathf.Sin(Time.time), 0));
            }
        }

        // The border is written last, so it overrides the clear and the sine column.
        for ( int i = 0; i < target.height; i++ )
        {
            texture.SetPixel(0, i, new Color(0, 0, 0, 1));
            texture.SetPixel(target.width - 1, i, new Color(0, 0, 0, 1));
        }
        for ( int i = 0; i < target.width; i++ )
        {
            texture.SetPixel(i, 0, new Color(0, 0, 0, 1));
            texture.SetPixel(i, target.height - 1, new Color(0, 0, 0, 1));
        }

        // Without Apply, the SetPixel changes stay on the CPU copy and are never seen.
        texture.Apply();
    }
}
