using System.IO;
using UnityEngine;

/// <summary>
/// Picture work for uploads, thumbnails, screenshots and panoramas: loading image files, resizing
/// (bilinear), cropping to an aspect, fitting into a canvas, and capturing what a camera sees.
/// </summary>
public static class TextureHelper
{
    /// <summary>
    /// Loads a PNG/JPG/TGA file into a new texture; null when the file is missing or unreadable.
    /// </summary>
    public static Texture2D LoadTexture(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            Object.Destroy(texture);
            return null;
        }
        texture.name = Path.GetFileNameWithoutExtension(path);
        return texture;
    }

    /// <summary>
    /// A new texture of exactly width x height, sampled bilinearly from the source (stretched).
    /// </summary>
    public static Texture2D ScaleTextureBilinear(Texture2D source, int width, int height)
    {
        if (source == null || width <= 0 || height <= 0)
        {
            return source;
        }
        Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false);
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float v = (y + 0.5f) / height;
            for (int x = 0; x < width; x++)
            {
                pixels[y * width + x] = source.GetPixelBilinear((x + 0.5f) / width, v);
            }
        }
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    /// <summary>
    /// Cuts the middle of the source to the aspect of width:height, at the source's resolution,
    /// so a later resize to width x height does not distort it.
    /// </summary>
    public static Texture2D CropTextureBilinear(Texture2D source, int width, int height)
    {
        if (source == null || width <= 0 || height <= 0)
        {
            return source;
        }
        float aspect = (float)width / height;
        int cropWidth = source.width;
        int cropHeight = Mathf.RoundToInt(cropWidth / aspect);
        if (cropHeight > source.height)
        {
            cropHeight = source.height;
            cropWidth = Mathf.RoundToInt(cropHeight * aspect);
        }
        cropWidth = Mathf.Clamp(cropWidth, 1, source.width);
        cropHeight = Mathf.Clamp(cropHeight, 1, source.height);
        int x = (source.width - cropWidth) / 2;
        int y = (source.height - cropHeight) / 2;
        Texture2D result = new Texture2D(cropWidth, cropHeight, TextureFormat.RGBA32, false);
        result.SetPixels(source.GetPixels(x, y, cropWidth, cropHeight));
        result.Apply();
        return result;
    }

    /// <summary>
    /// Draws the source into a new width x height texture, scaled to fit with its aspect kept and
    /// centred; the rest stays transparent.
    /// </summary>
    public static Texture2D SetPixel(Texture2D source, int width, int height)
    {
        if (source == null || width <= 0 || height <= 0)
        {
            return source;
        }
        float scale = Mathf.Min((float)width / source.width, (float)height / source.height);
        int drawWidth = Mathf.Clamp(Mathf.RoundToInt(source.width * scale), 1, width);
        int drawHeight = Mathf.Clamp(Mathf.RoundToInt(source.height * scale), 1, height);
        int left = (width - drawWidth) / 2;
        int bottom = (height - drawHeight) / 2;
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < drawHeight; y++)
        {
            float v = (y + 0.5f) / drawHeight;
            for (int x = 0; x < drawWidth; x++)
            {
                pixels[(bottom + y) * width + left + x] = source.GetPixelBilinear((x + 0.5f) / drawWidth, v);
            }
        }
        Texture2D result = new Texture2D(width, height, TextureFormat.RGBA32, false);
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    /// <summary>
    /// What the camera sees, rendered at the size of the image type (HD 1920x1080, 2K 2560x1440,
    /// 4K 3840x2160, 8K 7680x4320, 512 512x512).
    /// </summary>
    public static Texture2D ScreenCapture(ImageSizeType imageSizeType, Camera camera)
    {
        int width;
        int height;
        ImageSize(imageSizeType, out width, out height);
        return Render(camera, width, height);
    }

    /// <summary>
    /// A panorama around the main camera's position: six 90° views (right, left, up, down, front,
    /// back, front being where the camera looks, levelled) put together by the layout. SixSided
    /// gives the six faces; Equirectangular one 2:1 picture; Compact one 3x2 picture (right, left,
    /// up / down, front, back); HorizontalCross one 4x3 cross. The panorama is 3072, 6144 or
    /// 12288 pixels around, each face a quarter of that.
    /// </summary>
    public static Texture2D[] PanoramaCapture(PanoramaLayoutType layout, PanoramaSizeType panoramaSize)
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            Debug.LogError("PanoramaCapture: no main camera");
            return new Texture2D[0];
        }
        int around = panoramaSize == PanoramaSizeType._12K ? 12288 : panoramaSize == PanoramaSizeType._6K ? 6144 : 3072;
        int face = around / 4;

        Quaternion rotation = camera.transform.rotation;
        float fieldOfView = camera.fieldOfView;
        float aspect = camera.aspect;
        float yaw = rotation.eulerAngles.y;
        Vector3[] eulers =
        {
            new Vector3(0, yaw + 90, 0),
            new Vector3(0, yaw - 90, 0),
            new Vector3(-90, yaw, 0),
            new Vector3(90, yaw, 0),
            new Vector3(0, yaw, 0),
            new Vector3(0, yaw + 180, 0)
        };
        Texture2D[] faces = new Texture2D[6];
        camera.fieldOfView = 90;
        camera.aspect = 1;
        for (int i = 0; i < 6; i++)
        {
            camera.transform.rotation = Quaternion.Euler(eulers[i]);
            faces[i] = Render(camera, face, face);
        }
        camera.transform.rotation = rotation;
        camera.fieldOfView = fieldOfView;
        camera.aspect = aspect;

        switch (layout)
        {
            case PanoramaLayoutType.SixSided:
                return faces;
            case PanoramaLayoutType.Compact:
                return new[] { Compose(faces, face, new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(2, 1), new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0) }, 3, 2) };
            case PanoramaLayoutType.HorizontalCross:
                return new[] { Compose(faces, face, new[] { new Vector2(2, 1), new Vector2(0, 1), new Vector2(1, 2), new Vector2(1, 0), new Vector2(1, 1), new Vector2(3, 1) }, 4, 3) };
            default:
                return new[] { Equirectangular(faces, around, around / 2) };
        }
    }

    private static void ImageSize(ImageSizeType type, out int width, out int height)
    {
        switch (type)
        {
            case ImageSizeType._2K:
                width = 2560;
                height = 1440;
                break;
            case ImageSizeType._4K:
                width = 3840;
                height = 2160;
                break;
            case ImageSizeType._8K:
                width = 7680;
                height = 4320;
                break;
            case ImageSizeType._512:
                width = 512;
                height = 512;
                break;
            default:
                width = 1920;
                height = 1080;
                break;
        }
    }

    private static Texture2D Render(Camera camera, int width, int height)
    {
        if (camera == null)
        {
            return null;
        }
        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        RenderTexture previousTarget = camera.targetTexture;
        RenderTexture previousActive = RenderTexture.active;
        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        camera.targetTexture = previousTarget;
        RenderTexture.active = previousActive;
        Object.Destroy(renderTexture);
        return texture;
    }

    /// <summary>
    /// Puts the faces into one picture of columns x rows cells; cells give each face's column and
    /// row counted from the bottom left.
    /// </summary>
    private static Texture2D Compose(Texture2D[] faces, int face, Vector2[] cells, int columns, int rows)
    {
        Texture2D result = new Texture2D(face * columns, face * rows, TextureFormat.RGB24, false);
        result.SetPixels(new Color[face * columns * face * rows]);
        for (int i = 0; i < faces.Length; i++)
        {
            result.SetPixels((int)cells[i].x * face, (int)cells[i].y * face, face, face, faces[i].GetPixels());
            Object.Destroy(faces[i]);
        }
        result.Apply();
        return result;
    }

    /// <summary>
    /// Samples the six faces for every direction of a 2:1 longitude/latitude picture; the middle
    /// column looks to the front.
    /// </summary>
    private static Texture2D Equirectangular(Texture2D[] faces, int width, int height)
    {
        Color[] pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            float latitude = ((y + 0.5f) / height - 0.5f) * Mathf.PI;
            float cosLat = Mathf.Cos(latitude);
            float dirY = Mathf.Sin(latitude);
            for (int x = 0; x < width; x++)
            {
                float longitude = ((x + 0.5f) / width - 0.5f) * 2f * Mathf.PI;
                float dirX = cosLat * Mathf.Sin(longitude);
                float dirZ = cosLat * Mathf.Cos(longitude);
                pixels[y * width + x] = SampleCube(faces, dirX, dirY, dirZ);
            }
        }
        foreach (Texture2D face in faces)
        {
            Object.Destroy(face);
        }
        Texture2D result = new Texture2D(width, height, TextureFormat.RGB24, false);
        result.SetPixels(pixels);
        result.Apply();
        return result;
    }

    /// <summary>
    /// The colour seen in a direction given in the panorama's own frame (z front, x right, y up),
    /// from faces in the order right, left, up, down, front, back.
    /// </summary>
    private static Color SampleCube(Texture2D[] faces, float x, float y, float z)
    {
        float ax = Mathf.Abs(x);
        float ay = Mathf.Abs(y);
        float az = Mathf.Abs(z);
        int face;
        float u;
        float v;
        if (ax >= ay && ax >= az)
        {
            face = x > 0 ? 0 : 1;
            u = x > 0 ? -z / ax : z / ax;
            v = y / ax;
        }
        else if (ay >= az)
        {
            face = y > 0 ? 2 : 3;
            u = x / ay;
            v = y > 0 ? -z / ay : z / ay;
        }
        else
        {
            face = z > 0 ? 4 : 5;
            u = z > 0 ? x / az : -x / az;
            v = y / az;
        }
        return faces[face].GetPixelBilinear((u + 1f) * 0.5f, (v + 1f) * 0.5f);
    }
}
