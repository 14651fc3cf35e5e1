/*
 * Bakes a Gradient or an AnimationCurve into a texture one pixel high for use as a lookup table,
 * sampling evenly from 0 to 1 across the given number of pixels.
 */
using UnityEngine;

namespace BrateLor
{
    namespace Scripting
    {
        namespace Effects
        {
            public static class CreateLUT
            {

                public static void fromGradient(int steps, Gradient gradient, ref Texture2D texture)
                {
                    // Any texture the caller's reference already holds is destroyed first, and the
                    // reference is then left pointing at the new texture.
                    if (texture) Object.Destroy(texture);

                    texture = new Texture2D(steps, 1);
                    texture.SetPixel(0, 0, gradient.Evaluate(0.0f));
                    // With steps set to 1, both ends write pixel 0, so the value at 1 wins.
                    texture.SetPixel(steps - 1, 0, gradient.Evaluate(1.0f));

                    // Example: with steps 5 the interior pixels 1 to 3 sample at 0.25, 0.5 and 0.75.
                    for (int i = 1; i < steps - 1; i++)
                    {
                        Color color = gradient.Evaluate((float)i / (float)(steps - 1));
                        texture.SetPixel(i, 0, color);
                    }

                    texture.Apply();
                }

                public static void fromAnimationCurve(int steps, AnimationCurve curve, ref Texture2D texture)
                {
                    if (texture) Object.Destroy(texture);

                    texture = new Texture2D(steps, 1);
                    // The curve value goes in the alpha channel, with red, green and blue left at
                    // zero.
                    texture.SetPixel(0, 0, new Color(0.0f, 0.0f, 0.0f, curve.Evaluate(0)));
                    texture.SetPixel(steps - 1, 0, new Color(0.0f, 0.0f, 0.0f, curve.Evaluate(1)));

                    for (int i = 1; i < steps - 1; i++)
                    {
                        float value = curve.Evaluate((float)i / (float)(steps - 1));
                        texture.SetPixel(i, 0, new Color(0.0f, 0.0f, 0.0f, value));
                    }

                    texture.Apply();
                }
            }
        }
    }
}
