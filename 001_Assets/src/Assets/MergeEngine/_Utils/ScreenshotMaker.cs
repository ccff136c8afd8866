/*
 * Captures what a Camera shows as PNG bytes, or writes them to a file. SaveScreenToFile calls
 * ScreenCapture, which calls CreateScreenCaptureTexture. If the camera has no target texture, it
 * is rendered into a temporary RenderTexture, and CreateTextureFrom copies the requested rectangle
 * into a Texture2D. The temporary RenderTexture is destroyed after the copy, and the Texture2D
 * after PNG encoding.
 */
using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    public static class ScreenshotMaker
    {
        public static bool SaveScreenToFile(Camera screenshotCamera, string filePath, Rect? captureRect, int screenshotW = -1, int screenshotH = -1)
        {
            bool result = true;
            // Any failure in capture, encoding or writing is logged and reported as false instead
            // of thrown.
            try
            {
                File.WriteAllBytes(filePath, ScreenCapture(screenshotCamera, captureRect, screenshotW, screenshotH));
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                result = false;
            }
            return result;
        }

        public static Texture2D CreateTextureFrom(RenderTexture renderTexture, Rect? captureRect)
        {
            Rect rect = (!captureRect.HasValue) ? new Rect(0f, 0f, (float)renderTexture.width, (float)renderTexture.height) : captureRect.Value;
            Texture2D texture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
            // ReadPixels reads from the active render target, so the source is made active for the
            // copy and cleared again afterwards.
            RenderTexture.active = renderTexture;
            texture2D.ReadPixels(rect, 0, 0);
            RenderTexture.active = null;
            return texture2D;
        }

        public static Texture2D CreateScreenCaptureTexture(Camera screenshotCamera, Rect? captureRect, int screenshotW = -1, int screenshotH = -1)
        {
            Rect rect = (!captureRect.HasValue) ? screenshotCamera.pixelRect : captureRect.Value;
            float num = 1f;
            if (screenshotW > 0)
            {
                // The factor maps the camera's pixel width onto the requested width. For example,
                // pixelRect width 800 and screenshotW 399 give (399 + 1) / 800 = 0.5, so the
                // render is 400 wide, the captured rect is 399 wide, and x is scaled the same way.
                num = (float)(screenshotW + 1) / rect.width;
                rect.width = screenshotW;
                rect.x = Mathf.Floor(num * rect.x);
            }
            float num2 = 1f;
            if (screenshotH > 0)
            {
                num2 = (float)(screenshotH + 1) / rect.height;
                rect.height = screenshotH;
                rect.y = Mathf.Floor(num2 * rect.y);
            }
            int width = Mathf.RoundToInt(num * screenshotCamera.pixelRect.width / screenshotCamera.rect.width);
            int height = Mathf.RoundToInt(num2 * screenshotCamera.pixelRect.height / screenshotCamera.rect.height);
            RenderTexture targetTexture = screenshotCamera.targetTexture;
            RenderTexture renderTexture = targetTexture;
            // A camera that already has a targetTexture is not rendered again: its current
            // contents are read, and the computed width and height go unused.
            if (renderTexture == null)
            {
                renderTexture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
                screenshotCamera.targetTexture = renderTexture;
                screenshotCamera.Render();
            }
            Texture2D result = CreateTextureFrom(renderTexture, rect);
            // Only a texture created here is destroyed, and the camera's previous target is put
            // back.
            if (targetTexture != renderTexture)
            {
                UnityEngine.Object.Destroy(renderTexture);
                screenshotCamera.targetTexture = targetTexture;
            }
            return result;
        }

        public static byte[] ScreenCapture(Camera screenshotCamera, Rect? captureRect, int screenshotW = -1, int screenshotH = -1)
        {
            Texture2D texture2D = CreateScreenCaptureTexture(screenshotCamera, captureRect, screenshotW, screenshotH);
            byte[] result = texture2D.EncodeToPNG();
            UnityEngine.Object.Destroy(texture2D);
            return result;
        }
    }
}
