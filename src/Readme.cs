using UnityEngine;

/// <summary>
/// ScriptableObject representing the readme content for a package.
/// </summary>
public class Readme : ScriptableObject
{
    /// <summary>
    /// Optional icon to display in the Editor Panel.
    /// </summary>
    public Texture2D icon;

    /// <summary>
    /// Title of Editor Panel.
    /// Generally the title of the package and/or its version.
    /// </summary>
    public string title;

    /// <summary>
    /// Content sections of the Readme to be included in the panel.
    /// </summary>
    public Section[] sections;

    /// <summary>
    /// Cached state on whether the initial load logic has been done for this readme.
    /// </summary>
    public bool loadedLayout;

    /// <summary>
    /// Section of the readme content.
    /// </summary>
    [System.Serializable]
    public class Section
    {
        /// <summary>
        /// Subtitle of the section.
        /// Generally used as the feature name.
        /// </summary>
        public string heading;

        /// <summary>
        /// Content of the section.
        /// Generally used as short description of the features.
        /// </summary>
        public string text;

        /// <summary>
        /// Text of adjacent link to display.
        /// </summary>
        public string linkText;

        /// <summary>
        /// URL that link should redirect to if clicked.
        /// </summary>
        public string url;
    }
}
