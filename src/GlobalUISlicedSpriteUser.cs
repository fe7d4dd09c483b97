/*
 * Shows one named slice of the shared image on a UI Image. While enabled it follows the texture
 * manager's update event. When enabled, or when asked directly, it also pulls a fresh set of
 * slices from the current texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalUISlicedSpriteUser : MonoBehaviour
{
    public Image targetImage;  // The UI image component
    public string sliceName;   // The name of the slice assigned to this UI element

    private void OnEnable()
    {
        // Subscribe to the textureUpdated event
        if (GlobalTextureManagerWithSlicing.Instance != null)
        {
            // Subscribing happens only if the manager exists at this moment; otherwise the image
            // is updated only through ApplySpritesToAllUsers.
            GlobalTextureManagerWithSlicing.Instance.OnTextureUpdated += UpdateUISprite;
            // Apply the initial sprite if the textures already exist
            ApplyInitialSprite();
        }
    }

    private void OnDisable()
    {
        // Unsubscribe from the textureUpdated event
        if (GlobalTextureManagerWithSlicing.Instance != null)
        {
            GlobalTextureManagerWithSlicing.Instance.OnTextureUpdated -= UpdateUISprite;
        }
    }

    public void ApplyInitialSprite()
    {
        if (GlobalTextureManagerWithSlicing.Instance != null &&
            GlobalTextureManagerWithSlicing.Instance.CurrentTexture != null)
        {
            // Builds its own slice list rather than reusing one, so every call creates new
            // sprites.
            var slicedSprites = GlobalTextureManagerWithSlicing.Instance.CreateSlicedSprites();
            UpdateUISprite(GlobalTextureManagerWithSlicing.Instance.CurrentTexture, slicedSprites);
        }
    }

    private void UpdateUISprite(Texture2D newTexture, System.Collections.Generic.List<Sprite> slicedSprites)
    {
        if (targetImage == null || string.IsNullOrEmpty(sliceName))
        {
            return;
        }

        foreach (var sprite in slicedSprites)
        {
            // The first sprite whose name matches exactly, case included, wins; the texture
            // argument is not used.
            if (sprite.name == sliceName)
            {
                targetImage.sprite = sprite;
                Debug.Log($"{gameObject.name} updated with slice '{sliceName}'.");
                return;
            }
        }

        Debug.LogWarning($"Slice '{sliceName}' not found in updated texture.");
    }
}
