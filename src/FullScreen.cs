/*
 * Renders the attached camera into an offscreen texture at a fixed capture size, encodes the
 * pixels as raw, PNG, JPG or PPM data, and writes them on a background thread to a file named
 * after the current car. LoadJPG uses the same naming rule to read a saved image back as a
 * texture. Buffers are created on the first capture and then either kept for reuse or destroyed,
 * with the object deactivated, depending on OptimizeForManyScreenshots. Pressing K triggers a
 * capture.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public class FullScreen : MonoBehaviour
{
    public GameObject HideGameObject;
    public int captureWidth = 2732;
    public int captureHeight = 2048;

    public bool OptimizeForManyScreenshots = true;

    public enum Format { RAW, JPG, PNG, PPM };
    public Format format = Format.JPG;

    [SerializeField]
    public string Folder;
    string path;

    [SerializeField]
    private string _objectName = "_small.";


    private Rect _rect;
    private RenderTexture _renderTexture;
    private Texture2D _screenShot;
    private Camera _camera;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        path = Application.persistentDataPath;
    }

    /// <summary>
    /// Resets Folder from the persistent data path on every call, and in the editor moves it one
    /// level up. For car "car1" with the default suffix and JPG format, the result ends in
    /// "car1_small.jpg".
    /// </summary>
    string UniqueFilename(string carName)
    {
        Folder = path;
        if (Application.isEditor)
        {
            String stringPath = Folder + "/../";
            Folder = Path.GetFullPath(stringPath);
        }

        Directory.CreateDirectory(Folder);

        return Path.Combine(Folder, carName + _objectName + format.ToString().ToLower());
    }

    /// <summary>
    /// Returns null when no file exists for the car; LoadImage replaces the placeholder size with
    /// the image's own dimensions.
    /// </summary>
    public Texture2D LoadJPG(string carName)
    {
        string path = UniqueFilename(carName);

        Texture2D texture = null;

        if (!File.Exists(path))
        {
            return null;
        }

        byte[] byteTexture = File.ReadAllBytes(path);
        texture = new Texture2D(captureWidth, captureHeight);
        texture.LoadImage(byteTexture);

        return texture;
    }

    public void CaptureScreenshot()
    {
        if (HideGameObject != null)
        {
            HideGameObject.SetActive(false);
        }

        // Buffers are made once and reused while _renderTexture stays set.
        if (_renderTexture == null)
        {
            _rect = new Rect(0, 0, captureWidth, captureHeight);
            _renderTexture = new RenderTexture(captureWidth, captureHeight, 24);
            _screenShot =
                new Texture2D(
                    captureWidth,
                    captureHeight,
                    TextureFormat.RGB24,
                    false);
        }

        _camera.targetTexture = _renderTexture;
        _camera.Render();

        // ReadPixels copies from the active render texture, so it must be set after rendering and
        // before the read; both are cleared afterwards so the camera draws to the screen again.
        RenderTexture.active = _renderTexture;
        _screenShot.ReadPixels(_rect, 0, 0);

        _camera.targetTexture = null;
        RenderTexture.active = null;

        string filename = UniqueFilename(Scores.Instance.CurrentCar);

        byte[] fileHeader = null;
        byte[] fileData = null;

        switch (format)
        {
            case Format.RAW:
                fileData = _screenShot.GetRawTextureData();
                break;

            case Format.PNG:
                fileData = _screenShot.EncodeToPNG();
                break;

            case Format.JPG:
                fileData = _screenShot.EncodeToJPG();
                break;

            case Format.PPM:
                {
                    // PPM needs a text header of magic, width, height and max value before the raw
                    // RGB bytes.
                    string headerStr =
                        $"P6\n{_rect.width} {_rect.height}\n255\n";
                    fileHeader = Encoding.ASCII.GetBytes(headerStr);
                    fileData = _screenShot.GetRawTextureData();
                }

                break;
        }

        // The write runs off the main thread, so the file may not exist yet when this method
        // returns.
        new Thread(() =>
        {
            FileStream file = File.Create(filename);
            if (fileHeader != null)
            {
                file.Write(fileHeader, 0, fileHeader.Length);
            }

            file.Write(fileData, 0, fileData.Length);
            file.Close();
            Debug.Log($"Wrote screenshot {filename} of size {fileData.Length}");
        }).Start();

        if (HideGameObject != null)
        {
            HideGameObject.SetActive(true);
        }

        if (OptimizeForManyScreenshots)
        {
            return;
        }

        // Frees the buffers so the next capture makes new ones.
        Destroy(_renderTexture);
        _renderTexture = null;
        Destroy(_screenShot);
        _screenShot = null;
        gameObject.SetActive(false); // turn off the camera
    }

    void Update()
    {
        if (Input.GetKeyDown("k"))
        {
            CaptureScreenshot();
        }
    }
}
