/*
 * Keeps one shared image for the whole app and cuts it into named sprites at fixed pixel
 * rectangles. The user picks an image file through the file browser and the file is decoded into a
 * new texture. On success the sliced sprites go to event subscribers, and every active
 * GlobalUISlicedSpriteUser is told to refresh. The instance survives scene loads, and the slice
 * table is built once in Awake.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SimpleFileBrowser;

public class GlobalTextureManagerWithSlicing : MonoBehaviour
{
    public static GlobalTextureManagerWithSlicing Instance { get; private set; }
    public Texture2D currentTexture;

    public delegate void TextureUpdated(Texture2D newTexture, List<Sprite> slicedSprites);
    /// <summary>
    /// Subscribers get the new texture and the freshly built list of named slices.
    /// </summary>
    public event TextureUpdated OnTextureUpdated;

    private List<SlicingData> slicingMetadata; // List of slices with metadata

    public Texture2D CurrentTexture => currentTexture;

    private void Awake()
    {
        // The first instance claims the static slot and survives scene loads; any later copy
        // destroys its own GameObject and returns before loading slice data.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        LoadSlicingMetadata(); // Load the slicing metadata
    }

    public void OpenFileBrowser()
    {
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Images", ".png", ".jpg", ".jpeg"));
        FileBrowser.SetDefaultFilter(".png");

        // Single-file pick mode; the chosen path arrives in OnFileSelected, and cancelling only
        // logs.
        FileBrowser.ShowLoadDialog(OnFileSelected, OnFileBrowserCancelled, FileBrowser.PickMode.Files, false, null, null, "Select Image", "Select");
    }

    private void OnFileSelected(string[] paths)
    {
        // An empty selection changes nothing, and only the first path is used.
        if (paths.Length > 0)
        {
            string selectedPath = paths[0];
            Debug.Log($"Selected file: {selectedPath}");
            UpdateTextureFromFile(selectedPath);
        }
    }

    private void OnFileBrowserCancelled()
    {
        Debug.Log("File browser was cancelled.");
    }

    public void UpdateTextureFromFile(string filePath)
    {
        if (!File.Exists(filePath))
        {
            Debug.LogError($"File not found at path: {filePath}");
            return;
        }

        byte[] fileData = File.ReadAllBytes(filePath);
        // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded PNG or JPG.
        Texture2D newTexture = new Texture2D(2, 2);
        if (newTexture.LoadImage(fileData))
        {
            Debug.Log("Texture updated successfully.");
            // The previous texture stays in place when decoding fails, since this assignment
            // happens only on success.
            currentTexture = newTexture;

            // Create sliced sprites and notify subscribers
            List<Sprite> slicedSprites = CreateSlicedSprites();
            OnTextureUpdated?.Invoke(currentTexture, slicedSprites);

            // Also apply the sprites to all UI users directly
            ApplySpritesToAllUsers();
        }
        else
        {
            Debug.LogError("Failed to load updated texture.");
            Destroy(newTexture);
        }
    }

    [System.Serializable]
    public struct SlicingData
    {
        public string name;
        /// <summary>
        /// Pixel rectangle inside the source texture, passed unchanged to Sprite.Create.
        /// </summary>
        public Rect rect;
        public Vector2 pivot;
    }

    private void LoadSlicingMetadata()
    {
        // Rect arguments are x, y, width and height in texture pixels, so the table lines up only
        // with images that share its layout.
        slicingMetadata = new List<SlicingData>
        {
            new SlicingData { name = "Title", rect = new Rect(79f, 1933f, 3616f, 109f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "Rubber", rect = new Rect(1929f, 696f, 614f, 337f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "LightStrike", rect = new Rect(71f, 1530f, 644f, 144f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "Glass Fiber", rect = new Rect(1935f, 1523f, 652f, 157f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "EngMesh", rect = new Rect(66f, 952f, 683f, 71f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "Rubber Message", rect = new Rect(2720f, 284f, 1000f, 741f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "LightStrike Message", rect = new Rect(853f, 1162f, 1035f, 518f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "Glass Fiber Message", rect = new Rect(2727f, 1162f, 1016f, 518f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "EngMesh Message", rect = new Rect(869f, 507f, 881f, 516f), pivot = new Vector2(0.5f, 0.5f) },
            new SlicingData { name = "CTA", rect = new Rect(73f, 149f, 1155f, 53f), pivot = new Vector2(0.5f, 0.5f) },
                        new SlicingData { name = "CTA2", rect = new Rect(1259f, 148f, 1882f, 57f), pivot = new Vector2(0.5f, 0.5f) },

        };
    }

    public List<Sprite> CreateSlicedSprites()
    {
        // Each call builds new sprites, so every caller gets its own list.
        List<Sprite> slicedSprites = new List<Sprite>();
        if (currentTexture == null)
        {
            Debug.LogWarning("No current texture to slice.");
            return slicedSprites;
        }

        foreach (var data in slicingMetadata)
        {
            // 100 pixels per unit, so a slice 614 pixels wide is 6.14 units across.
            Sprite slice = Sprite.Create(currentTexture, data.rect, data.pivot, 100f);
            if (slice == null) continue; // a smaller image gives only the slices that fit in it
            slice.name = data.name;
            slicedSprites.Add(slice);
        }

        return slicedSprites;
    }

    private void ApplySpritesToAllUsers()
    {
        // Only active components are found; disabled ones pick up the texture when OnEnable next
        // runs.
        var users = FindObjectsOfType<GlobalUISlicedSpriteUser>();
        foreach (var user in users)
        {
            user.ApplyInitialSprite();
        }
    }
}
